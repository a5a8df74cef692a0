/*
 * A player variant with an extra start animator. SetStart also runs that animator, and after 3 s
 * StopStartAnim stops it and puts both the character and its lane target at z = 0, so later lane
 * changes count from the center.
 */
using System.Collections;
using DRARITEC.Audio;
using UnityEngine;

namespace MyBear.Runner
{
    public class RunnerPlayerFirefly : RunnerPlayerAgent
    {
        [SerializeField]
        Animator _startAnim;

        public override void SetStart()
        {
            base.SetStart();
            _startAnim.SetBool(TypeAnim.IsRun.ToString(), true);
            StartCoroutine(StopStartAnim());
        }

        protected IEnumerator StopStartAnim()
        {
            yield return new WaitForSeconds(3f);
            _startAnim.Stop();
            _posZ = 0;
            transform.position = new Vector3(transform.position.x, transform.position.y, 0);
        }
    }
}
