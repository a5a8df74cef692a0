/*
 * Gathers main-interface references for a tutorial: the OtherButtons list, six named buttons from
 * HappinesButton to BonusButton, and an ExperienceSlider, with no logic of its own.
 */
using System.Collections.Generic;
using MyBear.UI.View.Experience;
using UnityEngine;

namespace MyBear.UI.View.Tutorial
{

    public class MainInterfaceTutorialView : MonoBehaviour
    {
        public List<GameObject> OtherButtons;

        public GameObject HappinesButton;
        public GameObject FatigueButton;
        public GameObject HungerButton;
        public GameObject PurityButton;
        public GameObject LevelButton;
        public GameObject BonusButton;

        public ExperienceSlider Slider;
    }
}
