/*
 * Dresses the character model from customization items. It keeps a working selection, made of an
 * optional costume plus one optional single item per category. Most changes first reload that
 * selection from the saved ClothesParams, apply the change, then resolve each category against the
 * costume slots. From that it spawns or replaces the hat, face and body objects and swaps the skin
 * material and face atlas. A change of environment drops unsaved changes and dresses either
 * pajamas (bath, wath, bedroom) or the normal outfit. SaveItems writes the working selection back,
 * and each dressing pass ends by asking DirtyController to re-read the dirt materials.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DRARITEC.Generic.Extensions;
using MyBear.AnimCloning;
using MyBear.Enums;
using MyBear.GameState;
using MyBear.Spawner;
using MyBear.Store;
using UnityDI.SceneObjectBinding;
using UnityEngine;
using UnityEngine.Serialization;

namespace MyBear.Character.Customization
{
    public class CustomizationItemSelector : SceneObject
    {
        private const string TextureName = "Texture";
        /// <summary>
        /// The material this renderer has at Init becomes the standard skin, and its name decides
        /// which body material gets skin swaps.
        /// </summary>
        [SerializeField] private Renderer _headRenderer;
        /// <summary>
        /// Fallback body prefab, instantiated when no body id is given or an item prefab cannot be
        /// spawned.
        /// </summary>
        [SerializeField] private GameObject _standardBody;
        /// <summary>
        /// Only its Id is used, as the body id passed to WearBody.
        /// </summary>
        [SerializeField] private SerializableObject _pajamas;
        [SerializeField] private GameObject _earLeft;
        [SerializeField] private GameObject _earRight;
        /// <summary>
        /// The extra ear objects copy the visibility of the main ear on the same side, but they do
        /// not get skin materials.
        /// </summary>
        [SerializeField] private GameObject[] _earLeftAdditional;
        [SerializeField] private GameObject[] _earRightAdditional;
        /// <summary>
        /// The first renderer's texture at Init becomes the default face atlas, so the array must
        /// not be empty. Every renderer in it gets the current atlas.
        /// </summary>
        [SerializeField] private Renderer[] _faceRenderers;
        private AnimCloner _animCloner;
        /// <summary>
        /// Holds a key for every Categories value from Init onward, with null for "nothing chosen".
        /// SaveItems and WearItems index it without checks.
        /// </summary>
        private Dictionary<Categories, SingleItem> _selectedItems;
        /// <summary>
        /// Null when no costume is active; otherwise its slots take priority over single items
        /// unless a slot is changeable.
        /// </summary>
        private MultipleItem _costume;
        private Material _standardSkin;
        /// <summary>
        /// The material slot on the current body that skin swaps replace. It is found by the
        /// standard skin name when a body spawns and re-read after each swap.
        /// </summary>
        private Material _selectedMaterialBody;
        private string _standardBodyId;
        private string _standardSkinName;
        /// <summary>
        /// The currently spawned objects, or null when none has been spawned; each Wear method
        /// compares their Id to decide whether to respawn.
        /// </summary>
        private ClothesObject _body;
        private SerializableObject _hat;
        private SerializableObject _face;
        private Texture _standardFaceAtlasTexture;

        [UnityDI.Dependency]
        public ObjectSpawner ObjectSpawner { get; set; }
        
        [UnityDI.Dependency]
        public GameStateProvider GameStateProvider { get; set; }

        [UnityDI.Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }

        [UnityDI.Dependency]
        public UI.ConfigProviderProxy ConfigProviderProxy { get; set; }
            
        [UnityDI.Dependency]
        public DirtyController DirtyController { get; set; }
   
        /// <summary>
        /// The saved selection: the costume id plus one single item id per category, read by
        /// SelectSavedItems and written by SaveItems.
        /// </summary>
        private ClothesParams ClothesParams => GameStateProvider.GameState.ItemsParams.ClothesParams;
        private CustomizationItemsConfig CustomizationConfig => ConfigProviderProxy.ConfigProvider.CustomizationItemsConfig;

        public override void Awake()
        {
            base.Awake();
            Init();
        }
        
        /// <summary>
        /// Stores null for an empty costume or category, so after a reload those stay empty.
        /// </summary>
        public void SaveItems()
        {
            ClothesParams.MultipleItemId = _costume != null ? _costume.Id : null;
            foreach (Categories category in Enum.GetValues(typeof(Categories)))
            {
                var item = _selectedItems[category];
                ClothesParams.SetSingleItemId(category, item != null ? item.Id : null);
            }
        }

        /// <summary>
        /// Items that are neither SingleItem nor MultipleItem are ignored.
        /// </summary>
        public void SelectItem(Item item)
        {
            if (item is SingleItem)
            {
                SelectSingleItem(item as SingleItem);
            }
            else if (item is MultipleItem)
            {
                SelectMultipleItem(item as MultipleItem);
            }
        }

        public void DeselectItem(Item item)
        {
            if (item is SingleItem)
            {
                DeselectSingleItem(item as SingleItem);
            }
            else if (item is MultipleItem)
            {
                DeselectMultipleItem(item as MultipleItem);
            }
        }
        
        /// <summary>
        /// The handler is attached only while enabled, so a disabled selector does not react to
        /// environment changes.
        /// </summary>
        private void OnEnable()
        {
            EnvironmentStateController.ChangeEnviroment += OnChangeEnvironment;
        }
        
        private void OnDisable()
        {
            EnvironmentStateController.ChangeEnviroment -= OnChangeEnvironment;
        }

        /// <summary>
        /// Seeding every category with null lets later code index the dictionary without
        /// KeyNotFoundException. The standard skin, body id and face atlas are captured here,
        /// before any Wear call changes the renderers, so they keep the original look.
        /// </summary>
        private void Init()
        {
            _animCloner = GetComponent<AnimCloner>();
            _selectedItems = new Dictionary<Categories, SingleItem>();
            foreach (Categories category in Enum.GetValues(typeof(Categories)))
            {
                _selectedItems.Add(category, null);
            }
            
            _standardSkin = _headRenderer.material;
            _standardBodyId = _standardBody.GetComponent<SerializableObject>().Id;
            _standardSkinName = _standardSkin.name;
            _standardFaceAtlasTexture = _faceRenderers[0].material.mainTexture;
        }
        
        /// <summary>
        /// Reloads the saved selection first, so unsaved picks are dropped on every environment
        /// change.
        /// </summary>
        private void OnChangeEnvironment(EnviromentEnum environmentEnum)
        {
            SelectSavedItems();
            if(environmentEnum == EnviromentEnum.Bath
                || environmentEnum == EnviromentEnum.Wath
                || environmentEnum == EnviromentEnum.Bedroom)
            {
                WearRoomSpecialtems();
            }
            else
            {
                WearItems();
            }
        }

        /// <summary>
        /// Dresses for bath, wath and bedroom. The hat and face are removed (a null id spawns
        /// nothing) and the body is forced to pajamas, while the skin still follows the selection.
        /// With no costume, it uses the selected skin or the standard one. With a costume, a
        /// selected skin is used only if the costume's skin slot is changeable. Otherwise it uses
        /// the slot id and the costume's atlas. Example: a costume whose skin slot is locked with
        /// Id S1 wears S1 even when the player saved a different skin. Ear visibility is left as it
        /// was.
        /// </summary>
        private void WearRoomSpecialtems()
        {
            string skinId;
            Texture skinAtlasTexture;
            if (_costume == null)
            {
                var selectedSkin = _selectedItems[Categories.Skin];
                if (selectedSkin != null)
                {
                    skinId = selectedSkin.Id;
                    skinAtlasTexture = selectedSkin.FaceAtlasTexture;
                }
                else
                {
                    skinAtlasTexture = _standardFaceAtlasTexture;
                    skinId = _standardSkinName;
                }
            }
            else
            {
                var skinSlot = _costume.GetSlot(Categories.Skin);
                var selectedSkin = _selectedItems[Categories.Skin];
                if (skinSlot.Changeable && selectedSkin != null)
                {
                    skinId = selectedSkin.Id;
                    skinAtlasTexture = selectedSkin.FaceAtlasTexture;
                }
                else
                {
                    skinId = skinSlot.Id;
                    skinAtlasTexture = _costume.FaceAtlasTexture;
                }
            }
            WearHat(null);
            WearFace(null);
            WearBody(_pajamas.Id);
            WearSkin(skinId);
            WearFaceAtlas(skinAtlasTexture);
            DirtyController.VisitByCustomizationSelector();
        }

        private void SelectSavedItems()
        {
            _costume = CustomizationConfig.GetMultipleItem(ClothesParams.MultipleItemId);
            foreach (Categories category in Enum.GetValues(typeof(Categories)))
            {
                _selectedItems[category] = CustomizationConfig.GetSingleItem(ClothesParams.GetSingleItemId(category));
            }
        }

        /// <summary>
        /// Selecting a single item drops the saved costume in two cases. The first is when the
        /// costume locks the item's category. The second is when every other category is either
        /// empty in the costume or already has a selected item, so nothing from the costume would
        /// remain. Example: a costume that only fills Body is dropped when a body item is picked.
        /// The check reads the current working selection, before SelectSavedItems replaces it.
        /// </summary>
        private void SelectSingleItem(SingleItem item)
        {
            var resetCostume = false;
            var savedCostume = CustomizationConfig.GetMultipleItem(ClothesParams.MultipleItemId);
            if (savedCostume != null
                && (!savedCostume.GetSlot(item.Category).Changeable
                    || _selectedItems.All(kv => kv.Key == item.Category
                                                || savedCostume.GetSlot(kv.Key).Id.IsEmpty()
                                                || kv.Value != null)))
            {
                resetCostume = true;
            }
            SelectSavedItems();
            
            if (resetCostume)
            {
                _costume = null;
            }
            _selectedItems[item.Category] = item;
            WearItems();
        }

        /// <summary>
        /// Reloads the saved selection and empties this category. Removing the body while no
        /// costume is saved puts on pajamas rather than the standard body.
        /// </summary>
        private void DeselectSingleItem(SingleItem item)
        {
            SelectSavedItems();
            _selectedItems[item.Category] = null;
            WearItems(item.Category == Categories.Body && ClothesParams.MultipleItemId == null);
        }

        /// <summary>
        /// Single items stay only in the costume's changeable slots; in locked slots they are
        /// cleared so the costume's own ids show through.
        /// </summary>
        private void SelectMultipleItem(MultipleItem item)
        {
            SelectSavedItems();
            _costume = item;
            foreach (var key in _selectedItems.Keys.ToArray())
            {
                if (!_costume.GetSlot(key).Changeable)
                {
                    _selectedItems[key] = null;
                }
            }
            WearItems();
        }

        /// <summary>
        /// Unlike the other changes, this does not reload the saved selection: it clears everything
        /// and puts on pajamas.
        /// </summary>
        private void DeselectMultipleItem(MultipleItem item)
        {
            _costume = null;
            foreach (var key in _selectedItems.Keys.ToArray())
            {
                _selectedItems[key] = null;
            }
            WearItems(true);
        }

        /// <summary>
        /// Resolves one id per category. With a costume, a slot takes the selected single item only
        /// if the slot is changeable and something is selected; otherwise it takes the slot's own
        /// id, which may be empty. The ear flags go straight into SetActive, so true means the ear
        /// is shown. A selected hat's flags win over the costume's. Without a costume, an ear is
        /// shown unless a selected hat hides it. A null atlas falls back to the standard one in
        /// WearFaceAtlas.
        /// </summary>
        private void WearItems(bool wearPajamas = false)
        {
            string hatId, faceId, bodyId, skinId;
            bool hideLeftEar, hideRightEar;
            Texture faceAtlasTexture;

            var hatSelected = _selectedItems[Categories.Hat];
            var faceSelected = _selectedItems[Categories.Face];
            var bodySelected = _selectedItems[Categories.Body];
            var skinSelected = _selectedItems[Categories.Skin];
            if (_costume != null)
            {
                var hatSlot = _costume.GetSlot(Categories.Hat);
                var faceSlot = _costume.GetSlot(Categories.Face);
                var bodySlot = _costume.GetSlot(Categories.Body);
                var skinSlot = _costume.GetSlot(Categories.Skin);

                hatId = hatSlot.Changeable && hatSelected != null ? hatSelected.Id : hatSlot.Id;
                faceId = faceSlot.Changeable && faceSelected != null ? faceSelected.Id : faceSlot.Id;
                bodyId = bodySlot.Changeable && bodySelected != null ? bodySelected.Id : bodySlot.Id;
                skinId = skinSlot.Changeable && skinSelected != null ? skinSelected.Id : skinSlot.Id;
                
                hideLeftEar = hatSelected == null ? !_costume.HideLeftEar : !hatSelected.HideLeftEar;
                hideRightEar = hatSelected == null ? !_costume.HideRightEar : !hatSelected.HideRightEar;
                
                faceAtlasTexture = skinSlot.Changeable && skinSelected != null ? skinSelected.FaceAtlasTexture : _costume.FaceAtlasTexture;
            }
            else
            {
                hatId = hatSelected?.Id;
                faceId = faceSelected?.Id;
                bodyId = bodySelected?.Id;
                skinId = skinSelected?.Id;

                hideLeftEar = hatSelected == null || !hatSelected.HideLeftEar;
                hideRightEar = hatSelected == null || !hatSelected.HideRightEar;
                
                faceAtlasTexture = skinSelected != null ? skinSelected.FaceAtlasTexture : null;
            }
            
            WearHat(hatId);
            WearFace(faceId);
            // wearPajamas overrides whatever body was resolved above.
            WearBody(wearPajamas ? _pajamas.Id : bodyId);
            WearSkin(skinId);
            WearFaceAtlas(faceAtlasTexture);
            
            _earLeft.SetActive(hideLeftEar);
            _earRight.SetActive(hideRightEar);
            foreach (var ear in _earLeftAdditional)
            {
                ear.SetActive(hideLeftEar);
            }
            foreach (var ear in _earRightAdditional)
            {
                ear.SetActive(hideRightEar);
            }
            // Runs after the body is respawned, so DirtyController picks up the materials of the
            // new objects.
            DirtyController.VisitByCustomizationSelector();
        }

        /// <summary>
        /// Respawns only when the id changes. A null or empty id destroys the current hat and
        /// spawns nothing.
        /// </summary>
        private void WearHat(string id)
        {
            if (_hat == null)
            {
                SpawnHat(id);
            }
            else if (_hat.Id != id)
            {
                Destroy(_hat.gameObject);
                SpawnHat(id);
            }
        }

        private void SpawnHat(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            var item = SpawnItem(id);
            if (item == null)
            {
                return;
            }
            _hat = item.GetComponent<SerializableObject>();
            // Spawned items are registered with AnimCloner so they follow the character's
            // animation.
            _animCloner.AddMesh(item);
        }

        /// <summary>
        /// Same replace rule as WearHat, applied to the face object.
        /// </summary>
        private void WearFace(string id)
        {
            if (_face == null)
            {
                SpawnFace(id);
            }
            else if (_face.Id != id)
            {
                Destroy(_face.gameObject);
                SpawnFace(id);
            }
        }

        private void SpawnFace(string id)
        {
            if (string.IsNullOrEmpty(id))
            {
                return;
            }
            var item = SpawnItem(id);
            if (item == null)
            {
                return;
            }
            _face = item.GetComponent<SerializableObject>();
            _animCloner.AddMesh(item);
        }

        /// <summary>
        /// Null maps to the standard body, so unlike the hat and face, a body is always present
        /// after this call.
        /// </summary>
        private void WearBody(string id)
        {
            if (id == null)
            {
                id = _standardBodyId;
            }
            if (_body == null)
            {
                SpawnBody(id);
            }
            else if (_body.Id != id)
            {
                Destroy(_body.gameObject);
                SpawnBody(id);
            }
        }

        /// <summary>
        /// Empty ids and the standard id instantiate the standard prefab under the same parent as
        /// this object. Any other id is spawned through ObjectSpawner, and the standard prefab is
        /// used if that fails. Both paths look up the skin slot by the standard skin name; a body
        /// without such a material leaves _selectedMaterialBody null, and skin swaps on it are
        /// skipped.
        /// </summary>
        private void SpawnBody(string id)
        {
            if (string.IsNullOrEmpty(id) || id == _standardBodyId)
            {
                var go = Instantiate(_standardBody, transform.parent);
                _body = go.GetComponent<ClothesObject>();
                _animCloner.AddMesh(go);
                _selectedMaterialBody = _body.Renderer.materials.FirstOrDefault(m => m.name == _standardSkinName);
            }
            else
            {
                var go = SpawnItem(id);
                if (go == null)
                {
                    go = Instantiate(_standardBody, transform.parent);
                }
                _body = go.GetComponent<ClothesObject>();
                _animCloner.AddMesh(go);
                _selectedMaterialBody = _body.Renderer.materials.FirstOrDefault(m => m.name == _standardSkinName);
            }
        }

        /// <summary>
        /// An id that is empty or contained in the standard skin name uses the standard skin.
        /// Otherwise the material comes from ObjectSpawner, falling back to the standard skin when
        /// none is found. The head and the two main ears always get the material; the body only
        /// does when its skin slot is known.
        /// </summary>
        private void WearSkin(string id)
        {
            Material material;
            if (string.IsNullOrEmpty(id) || _standardSkinName.Contains(id))
            {
                material = _standardSkin;
            }
            else
            {
                material = ObjectSpawner.GetSkinMaterial(id);
            }

            if (material == null)
            {
                material = _standardSkin;
            }
            
            _headRenderer.material = material;
            _earLeft.GetComponent<Renderer>().material = material;
            _earRight.GetComponent<Renderer>().material = material;

            var body = _body;
            if (body == null)
            {
                Debug.LogErrorFormat("Body object '{0}' doesn't have {1} component. Can't change skin on body.", _body, typeof(ClothesObject).FullName);
                return;
            }
            if (_selectedMaterialBody == null)
            {
                Debug.LogWarningFormat("Body {0} does not have material for skin. Can't change skin on body.", _body);
                return;
            }

            // Renderer.materials returns an array, so the slot is changed in a copy and the whole
            // array is assigned back. The stored slot is then re-read so the next swap can find it
            // by reference.
            var index = Array.IndexOf(body.Renderer.materials, _selectedMaterialBody);
            if (index == -1)
            {
                Debug.LogFormat("{0} doesn't have skin material. Can't change skin on body.", body, _selectedMaterialBody.name);
                return;
            }
            var materials = body.Renderer.materials;
            materials[index] = material;
            body.Renderer.materials = materials;
            _selectedMaterialBody = body.Renderer.materials[index];
        }

        /// <summary>
        /// Null selects the atlas captured at Init, so every face renderer always gets some
        /// texture.
        /// </summary>
        private void WearFaceAtlas(Texture faceAtlas)
        {
            if (faceAtlas == null)
            {
                faceAtlas = _standardFaceAtlasTexture;
            }
            
            foreach (var faceRenderer in _faceRenderers)
            {
                faceRenderer.material.mainTexture = faceAtlas;
            }
        }

        /// <summary>
        /// Logs and returns null when the spawner has no prefab; each caller handles null (hat and
        /// face skip it, body uses the standard prefab).
        /// </summary>
        private GameObject SpawnItem(string id)
        {
            var go = ObjectSpawner.SpawnCustomizationItem(id, transform.parent);
            if (go == null)
            {
                Debug.LogErrorFormat("Prefab for Item with id = '{0}' cannot be found.", id);
                return null;
            }

            return go;
        }
    }
}
