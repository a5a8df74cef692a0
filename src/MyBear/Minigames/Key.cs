/*
 * Animates a collected key: StartKeyEffect moves it onto its gate over one second, then plays the
 * teleport animation. When that animator's event frame fires, the gate and the key are destroyed.
 * The teleport animation also replays whenever the labyrinth raises OnRespawnHero.
 */
using DG.Tweening;
using DRARITEC.DormeNo;
using MyBear.Minigames;
using UnityDI.SceneObjectBinding;
using UnityEngine;

namespace MyBear.Minigames
{
    public class Key: SceneObject
    {
        public Animator TeleportAnimator;
        public Animator KeyAnimator;

        private GameObject _gateObj;
        private bool _destroyEffect;

        [UnityDI.Dependency]  public Labyrinth Labyrinth { get; set; }
    
        public void Start()
        {
            Labyrinth.OnRespawnHero += RespawnEffect;
        }

        public void StartKeyEffect(GameObject gate)
        {
            _gateObj = gate;
            // Moving both to the last sibling draws them above the other UI children during the
            // effect.
            _gateObj.transform.SetAsLastSibling();
            gameObject.transform.SetAsLastSibling();
            _destroyEffect = true;
            KeyAnimator.SetBool("open", true);
            transform.DOMove(_gateObj.transform.position, 1f).OnComplete(DestroyEffect);
            TeleportAnimator.GetBehaviour<MechanimAnimationEvent>().AnimationEventFrameReached += EndDestroy;
        }

        private void RespawnEffect()
        {
            TeleportAnimator.SetBool("activate", true);
        }

        private void DestroyEffect()
        {
            TeleportAnimator.SetBool("activate", true);
        }

        private void EndDestroy(Animator animator)
        {
            
            Destroy(_gateObj);
            Destroy(gameObject);

            _destroyEffect = false;

        }

        public void OnDestroy()
        {
            Labyrinth.OnRespawnHero -= RespawnEffect;
        }

    }
}
