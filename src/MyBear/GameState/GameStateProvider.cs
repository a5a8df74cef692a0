/*
 * Loads the saved game (or starts a new one) once a session and gives the parts of it that scripts read most.
 */
using System;
using MyBear.Character;
using MyBear.Store;
using UniRx;

namespace MyBear.GameState
{
    public class GameStateProvider
    {
        private readonly Subject<string> _nameSubject = new Subject<string>();

        public GameState GameState { get; private set; }

        /// <summary>Keeps the state loaded first for the whole session.</summary>
        public void Init()
        {
            if (GameState == null)
                GameState = PlayerPrefsSerializer.Load() ?? new GameState(true);
        }

        public Experience Experience { get { return GameState.CharacterParams.Experience; } }

        public Happiness Happiness { get { return GameState.CharacterParams.Happiness; } }

        public Hunger Hunger { get { return GameState.CharacterParams.Hunger; } }

        public Fatigue Fatigue { get { return GameState.CharacterParams.Fatigue; } }

        public Purity Purity { get { return GameState.CharacterParams.Purity; } }

        public PurityFace PurityFace { get { return GameState.CharacterParams.PurityFace; } }

        public int CurrentLevel { get { return Experience.Level; } }

        public int Age { get { return Experience.Age; } }

        public bool InBed { get { return Fatigue.InBed; } }

        public bool Sleeping { get { return Fatigue.Sleeping; } }

        public string Name
        {
            get { return GameState.Name; }
            set { GameState.Name = value; }
        }

        public Subject<string> NameSubject { get { return _nameSubject; } }

        public IObservable<float> PuritySubject { get { return Purity.Subject; } }

        public IObservable<float> PurityFaceBrushSubject { get { return PurityFace.SubjectBrush; } }

        public Money Money { get { return GameState.Money; } }

        public ClothesParams ClothesParams { get { return GameState.ItemsParams.ClothesParams; } }

        /// <summary>Happiness, hunger, fatigue, purity and face purity together: 500 when all are full.</summary>
        public float PotionParamsSum
        {
            get { return Happiness.Value + Hunger.Value + Fatigue.Value + Purity.Value + PurityFace.Value; }
        }
    }
}
