/*
 * Builds the album's table of contents as a grid of tiles and lets the player pick a page. Init
 * reads the album config and saved album progress. Every page of the blocks up to and including
 * the first incomplete block becomes a selectable tile, that block is followed by a reward tile,
 * and pages of later blocks appear locked. The arrow buttons cycle through the selectable tiles in
 * _selectablePages. The index into that list is reported through SelectPageInAlbum when the Window
 * closes. Clicking a tile or the content button hides the window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Unity.Extensions;
using MyBear.Album;
using MyBear.Config.Album;
using MyBear.GameState;
using UnityDI;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.UI;

namespace MyBear.UI.View.Album
{
    public class ContentsView : SceneObject
    {
        public event Action<int> SelectPageInAlbum = delegate { };

        [Dependency] public GameStateProvider GameStateProvider { get; set; }
        [Dependency] public ConfigProviderProxy ConfigProviderProxy { get; set; }

        [SerializeField] private GridLayoutGroup _root;
        [SerializeField] private ContentsPage _prefabPage;

        [Space]
        [SerializeField] private Button _buttonArrowRight;
        [SerializeField] private Button _buttonArrowLeft;
        [SerializeField] private Button _buttonContent;
        [SerializeField] private Text _textNumber;
        [SerializeField] private GameObject _star;

        /// <summary>
        /// Counts every tile spawned, whether open, locked or reward; SetSizes uses it to set the
        /// grid's height.
        /// </summary>
        private int _pagesCount;
        /// <summary>
        /// Index into _selectablePages, not a page number; the reward tile takes an index too.
        /// </summary>
        private int _selectedIndex;
        private List<ContentsPage> _selectablePages;
        private ContentsPage _selectedPage;

        /// <summary>
        /// selectedIndex must be a valid index into the selectable tiles built here, or the list
        /// lookup in SelectPage throws.
        /// </summary>
        public void Init(int selectedIndex)
        {
            _selectablePages = new List<ContentsPage>();

            _selectedIndex = selectedIndex;
            var albumConfig = ConfigProviderProxy.ConfigProvider.AlbumConfig;
            AlbumParams albumParams = GameStateProvider.GameState.AlbumParams;
            // If every block is complete, the index becomes Blocks.Count, so all blocks count as
            // open and no reward tile is added. Example: with three blocks of 4 pages and block 1
            // incomplete, pages 1–8 are selectable, a reward tile follows at index 8, and pages
            // 9–12 are locked, giving 9 selectable tiles out of 13.
            var closedBlock = albumConfig.Blocks.FirstOrDefault(block => !albumParams.IsBlockComplete(block));
            int closedBlockIndex = closedBlock == null ? albumConfig.Blocks.Count : albumConfig.Blocks.IndexOf(closedBlock);
            int pageNumber = 1;
            for (int i = 0; i < albumConfig.Blocks.Count; i++)
            {
                if (i <= closedBlockIndex)
                {
                    foreach (var page in albumConfig.Blocks[i].Pages)
                    {
                        var contentPage = InstantiateContentsPage();
                        contentPage.Init(page, pageNumber);
                        _selectablePages.Add(contentPage);
                        contentPage.SetSelected(false);
                        // contentPage is a local of this iteration, so IndexOf finds the clicked
                        // tile's own position.
                        contentPage.Button.onClick.AddListener(() =>
                        {
                            _selectedIndex = _selectablePages.IndexOf(contentPage);
                            HideWindow();
                        }); 
                        pageNumber++;
                    }
                }
                else
                {
                    // Locked pages are numbered but left out of _selectablePages and given no
                    // click handler, so the arrows skip them.
                    for (var j = 0; j < albumConfig.Blocks[i].Pages.Count; j++)
                    {
                        var contentPage = InstantiateContentsPage();
                        contentPage.InitAsClosed(pageNumber);
                        contentPage.SetSelected(false);
                        pageNumber ++;
                    }
                }
                // The reward tile follows the last page of the first incomplete block and does not
                // advance pageNumber.
                if (i == closedBlockIndex)
                {
                    var contentPage = InstantiateContentsPage();
                    contentPage.SetSelected(false);
                    contentPage.InitAsReward();
                    _selectablePages.Add(contentPage);
                    contentPage.Button.onClick.AddListener(() =>
                    {
                        _selectedIndex = _selectablePages.IndexOf(contentPage);
                        HideWindow();
                    });
                }
            }

            // The choice is reported only on close; arrows and clicks only update _selectedIndex
            // until then.
            GetComponent<Window>().Close += () => SelectPageInAlbum(_selectedIndex);
            SelectPage();
            SetSizes();
            SetButtons();
        }

        private void SetButtons()
        {
            _buttonArrowLeft.onClick.AddListener(() => OnButtonArrowClick(-1));
            _buttonArrowRight.onClick.AddListener(() => OnButtonArrowClick(+1));
            _buttonContent.onClick.AddListener(HideWindow);
        }

        private void HideWindow()
        {
             GetComponent<Window>().Hide();
        }
        
        /// <summary>
        /// Clears the old highlight before setting the new one and shows a one-based position, e.g.
        /// index 0 of 9 tiles reads 1/9.
        /// </summary>
        private void SelectPage()
        {
            if (_selectedPage != null)
            {
                _selectedPage.SetSelected(false);
            }

            int selectableObjectsCount = _selectablePages.Count;
            _selectedPage = _selectablePages[_selectedIndex];
            _selectedPage.SetSelected(true);
            _textNumber.text = string.Format("{0}/{1}", _selectedIndex + 1, selectableObjectsCount);
        }

        private void SetSizes()
        {
            RectTransform myRect = (_root.transform as RectTransform);
            var constraintCount = _root.constraintCount;
            // Stretches cells so that constraintCount columns fill the width: width 600, 3
            // columns, spacing 10 and padding 20+20 give (600-20-40)/3 = 180.
            var cellWidth = (myRect.rect.width - _root.spacing.x * (constraintCount - 1) - _root.padding.left - _root.padding.right) / constraintCount;
            var cellHeight = _root.cellSize.y;
            _root.cellSize = new Vector2(cellWidth, cellHeight);
            // Rows times (cell height plus vertical spacing), plus vertical padding. For example,
            // 13 tiles in 3 columns make 5 rows, and spacing is added once per row.
            var myHeight = (float) Math.Ceiling(_pagesCount / (double) constraintCount) * (cellHeight + _root.spacing.y) + _root.padding.top + _root.padding.bottom;
            myRect.sizeDelta = new Vector2(myRect.sizeDelta.x, myHeight);
        }

        private ContentsPage InstantiateContentsPage()
        {
            // Every tile goes through here, so _pagesCount counts all of them for SetSizes.
            _pagesCount++;
            return Instantiate(_prefabPage, _root.transform);
        }

        private void OnButtonArrowClick(int direction)
        {
            // Adding Count before the modulo keeps the result non-negative, so left from index 0
            // of 9 wraps to 8 and right from 8 wraps to 0.
            _selectedIndex = (_selectedIndex + direction + _selectablePages.Count) % _selectablePages.Count;
            SelectPage();
        }
    }
}
