/*
 * Holds one instance of each character parameter, all created in the constructor, so none of the
 * properties starts out null.
 */
using System.Collections.Generic;

namespace MyBear.Character
{
    public class CharacterParams
    {
        public Happiness Happiness { get; private set; }
        public Hunger Hunger { get; private set; }
        public Fatigue Fatigue { get; private set; }
        public Purity Purity { get; private set; }
        public PurityFace PurityFace { get; private set; }
        /// <summary>
        /// Has a public setter, unlike the others, so the Experience instance can be replaced after
        /// construction.
        /// </summary>
        public Experience Experience { get; set; }

        /// <summary>
        /// Builds a new list on each access, and it holds only four parameters: PurityFace and
        /// Experience are not included.
        /// </summary>
        public List<Parametr> Parametrs => new List<Parametr>{Happiness, Fatigue, Purity, Hunger};

        public CharacterParams()
        {
            Happiness = new Happiness();
            Hunger = new Hunger();
            Fatigue = new Fatigue();
            Purity = new Purity();
            PurityFace = new PurityFace();
            Experience = new Experience();
        }
    }
}
