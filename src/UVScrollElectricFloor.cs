using UnityEngine;

public class UVScrollElectricFloor : MonoBehaviour
{
    [SerializeField] private float _OffsetXSpeed = 0.5f;
    [SerializeField] private float _OffsetYSpeed = 0.3f;

    [SerializeField] [Range(0, 10)] private float _Speed = 2.5f;

    Material _UVMaterial;
    float _Timer;

    // Start is called before the first frame update
    void Start()
    {
        _UVMaterial = GetComponent<MeshRenderer>().material;
    }

    // Update is called once per frame
    void Update()
    {
        _UVMaterial.SetFloat("_Offset_uv_X", _OffsetXSpeed * _Timer % 1);
        _UVMaterial.SetFloat("_Offset_uv_Y", _OffsetYSpeed * _Timer % 1);

        _Timer += 0.1f * Time.deltaTime * _Speed;
    }
}
