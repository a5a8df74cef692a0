/*
 * Shows the character's dirt through shader values on the body and head materials. It caches those
 * materials only when CustomizationItemSelector calls VisitByCustomizationSelector after dressing,
 * because the dressed objects can change. Until then, and whenever they are missing, the writes
 * are skipped. Purity and nose-brush updates from GameStateProvider rewrite the values, except in
 * the custom room or while in bed outside the bedroom.
 */
using DG.Tweening;
using MyBear.Config;
using MyBear.Enums;
using MyBear.GameState;
using UniRx;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Character
{
    public class DirtyController : SceneObject
    {
        private Material _dirtyBodyMaterial;
        private Material _dirtyHeadMaterial;
        
        /// <summary>
        /// Shader property names; skin and face write the same property.
        /// </summary>
        private const string SkinPower = "_ClothesVisibility";
        private const string FacePower = "_ClothesVisibility";
        private const string NosePower = "_Nose_Dirt_Visibility";

        [UnityDI.Dependency]
        public EnvironmentStateController EnvironmentStateController { get; set; }
        [UnityDI.Dependency]
        public GameStateProvider GameStateProvider { get; set; }


        /// <summary>
        /// Scale of the visibility value; with 1, the result runs from 0 to 1.
        /// </summary>
        private float _step = 1;
        
        
        private void Start()
        {
            // The handlers read the current values from GameStateProvider rather than the pushed
            // value.
            GameStateProvider.PuritySubject.Subscribe(OnNextSkin);
            GameStateProvider.PurityFaceBrushSubject.Subscribe(OnNextNose);
        }

        private void RefreshDirty() {
            SetNoseMaterial(GameStateProvider.PurityFace.ValueBrush, GameStateProvider.Purity.Value);
            SetSkinMaterial(GameStateProvider.Purity.Value);
        }
        
        private void OnNextSkin(float purity)
        {
            SetSkinMaterial(GameStateProvider.Purity.Value);
        }
        
        private void OnNextNose(float purityFace)
        {
            SetNoseMaterial(GameStateProvider.PurityFace.ValueBrush, GameStateProvider.Purity.Value);
        }

        
        /// <summary>
        /// The skip condition reads as "custom room, or in bed outside the bedroom", because
        /// &amp;&amp; binds tighter than ||. Visibility is |step*purity/100 - step|; with step 1,
        /// purity 100 gives 0 (clean) and purity 25 gives 0.75.
        /// </summary>
        private void SetSkinMaterial(float purity)
        {
            if (EnvironmentStateController.CurrentState == EnviromentEnum.Customroom ||
                EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed)
            {  return; }

            if (_dirtyBodyMaterial != null)
            {
                _dirtyBodyMaterial.SetFloat(SkinPower, Mathf.Abs(_step * purity / 100f - _step));
            }
            if (_dirtyHeadMaterial != null)
            {
                _dirtyHeadMaterial.SetFloat(SkinPower, Mathf.Abs(_step * purity / 100f - _step));
            }
            
        }
        
        /// <summary>
        /// Nose visibility doubles the brush value: purityFace 25 gives |0.5 - 1| = 0.5, and 50
        /// gives 0. It then refreshes the skin too.
        /// </summary>
        private void SetNoseMaterial(float purityFace, float puritySkin)
        {
            if (EnvironmentStateController.CurrentState == EnviromentEnum.Customroom ||
                EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed)
            {  return; }
            
            if (_dirtyHeadMaterial != null)
            {
                _dirtyHeadMaterial.SetFloat(NosePower, Mathf.Abs(_step * purityFace * 2 / 100f - _step));
            }
            SetSkinMaterial(puritySkin);
            
        }
        
        /// <summary>
        /// Skips the custom room, the grow room, and being in bed outside the bedroom. Otherwise it
        /// looks up the current body and head, caches their renderer materials and reapplies both
        /// values. A missing component is logged and leaves the old cached material in place.
        /// </summary>
        public void VisitByCustomizationSelector()
        {

            if (EnvironmentStateController.CurrentState == EnviromentEnum.Customroom || EnvironmentStateController.CurrentState == EnviromentEnum.Grow || EnvironmentStateController.CurrentState != EnviromentEnum.Bedroom && GameStateProvider.InBed)
            {
                return;
            }
            
            var dirtyBody = FindObjectOfType<DirtyBody>();
            if (dirtyBody == null)
            {
                Debug.LogErrorFormat("Can't set purity on body. No {0} component", typeof(DirtyBody).Name);
            }
            else
            {
                _dirtyBodyMaterial = dirtyBody.Renderer.material;
            }
            
            var dirtyHead = FindObjectOfType<DirtyHead>();
            if (dirtyHead == null)
            {
                Debug.LogErrorFormat("Can't set purity on head. No {0} component", typeof(DirtyHead).Name);
            }
            else
            {
                _dirtyHeadMaterial = dirtyHead.Renderer.material;
            }

            RefreshDirty();
        }
        
    }
}
