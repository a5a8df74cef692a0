/*
 * Tuning of the bathroom tools: soap and lather, shower, face brush and face vacuum (timings,
 * experience per step, lather count for full purity, idle motion and drag limits).
 */
using UnityEngine;

namespace Config.MyBearConfig.Bathroom
{
    public class BathroomConfig : ScriptableObject
    {
        public int SoapsudMaxLevel;
        public float SoapsudScaleTime;
        public float SoapsudFadingTime;
        public float SoapsudScaleStep;
        public float SoapsudCreationTimeout;
        public float SoapsudExperience;
        public float SoapsudTutorExperience;
        public int SoapsudCountForMaxPurity;

        public float SoapReturnTime;
        public float SoapRollTime;
        public float SoapRotateAngle;

        public float ShowerReturnTime;
        public float ShowerIdleTime;
        public Vector3 ShowerIdleShift;
        public AnimationCurve ShowerCurve;
        public float ShowerYBorder;
        public float ShowerFinishDelay;

        public float BrushExperience;
        public float BrushTutorExperience;
        public float BrushDistance;
        public float BrushRollTime;
        public float BrushReturnTime;
        public int BrushMaxSteps;

        public float CleanerExperience;
        public float CleanerTutorExperience;
        public float CleanerRollTime;
        public float CleanerReturnTime;
        public float CleanerShakeTime;
        public float CleanerShakeTimeTutor;
        public float CleanerSwampTime;
        public float CleanerSwampTimeTutor;
    }
}
