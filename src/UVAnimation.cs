/*
 * Shows one cell of a grid texture atlas, chosen from a value read off a node, which by default is
 * its local X position. Start sets the texture scale to one cell. Update scales the value, rounds
 * it to a cell index and maps that index row by row to a texture offset, writing the offset only
 * when the cell changes.
 */
using UnityEngine;

public class UVAnimation : MonoBehaviour {
    [SerializeField]
    private int _gridWidth        = 4;
    [SerializeField]
    private int _gridHeight       = 4;
    [SerializeField]
    protected Transform _animatedNode;
    [SerializeField]
    private int _indexOffset      = 0;
    [SerializeField]
    private float _posXScale      = -100.0f;
    [SerializeField]
    private string _texture       = "_MainTex";

    private Vector2 _cellSize;
    private Material _material;
    private Vector2 _prevOffset;
    
    public void Start() {
        if (_animatedNode == null)
        {
            Debug.LogError("Animated node not set!", this);
            return;
        }

        _cellSize = new Vector2(1.0f / _gridWidth, 1.0f / _gridHeight);

        _material = GetComponent<Renderer>().material;
        _material.SetTextureScale(_texture, _cellSize);
        _prevOffset = _material.GetTextureOffset(_texture);

    }

    public void Update() {
        if (_animatedNode == null)
        {
            return;
        } 

        var value = GetValue() * _posXScale;
        // With _posXScale at -100 and x at -0.03 the value is 3, so the index is floor(3.5) = 3.
        var index = (int)Mathf.Floor(_indexOffset + value + 0.5f);
        var offset = GetCellOffset(index);

        // Comparing against half a cell detects a change of cell, since the same cell gives a
        // difference near zero, so the material is not written every frame.
        if (offset.x - _prevOffset.x > _cellSize.x/2f || offset.x - _prevOffset.x < -_cellSize.x / 2f ||
            offset.y - _prevOffset.y > _cellSize.y / 2f || offset.y - _prevOffset.y < -_cellSize.y / 2f)
        {
            _material.SetTextureOffset(_texture, offset);
            _prevOffset = offset;
        }
    }

    protected virtual float GetValue() {
        return _animatedNode.localPosition.x;
    }

    private Vector2 GetCellOffset(int cellIndex) {
        // On a 4x4 grid, index 5 gives row 1, column 1 and offset (0.25, 0.25).
        int cellY = cellIndex / _gridWidth;
        int cellX = cellIndex - cellY * _gridWidth;
        return new Vector2(cellX * _cellSize.x, cellY * _cellSize.y);
    }

}
