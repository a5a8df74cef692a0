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
        private bool _destoryEffetc;

        [UnityDI.Dependency]  public Labyrinth Labyrinth { get; set; }
    
        public void Start()
        {
            Labyrinth.OnRespawnHero += RespawnEffest;
        }

        public void StartKeyEffect(GameObject gate)
        {
            _gateObj = gate;
            _gateObj.transform.SetAsLastSibling();
            gameObject.transform.SetAsLastSibling();
            _destoryEffetc = true;
            KeyAnimator.SetBool("open", true);
            transform.DOMove(_gateObj.transform.position, 1f).OnComplete(DestoryEffect);
            TeleportAnimator.GetBehaviour<MechanimAnimationEvent>().AnimationEventFrameReached += EndDestroy;
        }

        private void RespawnEffest()
        {
            TeleportAnimator.SetBool("activate", true);
        }

        private void DestoryEffect()
        {
            TeleportAnimator.SetBool("activate", true);
        }

        private void EndDestroy(Animator animator)
        {
            
            Destroy(_gateObj);
            Destroy(gameObject);

            _destoryEffetc = false;

        }

        public void OnDestroy()
        {
            Labyrinth.OnRespawnHero -= RespawnEffest;
        }

    }
}
