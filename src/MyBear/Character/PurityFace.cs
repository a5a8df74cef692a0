/*
 * Face purity is the sum of two halves, brush and cleaner, each capped at 50. A general delta is
 * split evenly between them, and each half's handler recomputes Value as their sum. Pushing
 * straight into SubjectBrush or SubjectCleaner updates Value without raising ValueChanged.
 */
namespace MyBear.Character
{
    using Newtonsoft.Json;
    using UniRx;

    [ConfigParametr]
    public class PurityFace : Parametr
    {
        private const float MaxValue = 50;

        private readonly ISubject<float> _obsCleaner;
        
        private readonly ISubject<float> _obsBrush;

        public float ValueCleaner = 50;

        public float ValueBrush = 50;

        public PurityFace()
        {
            _obsCleaner = new Subject<float>();
            _obsCleaner.Subscribe(OnNextCleaner);

            _obsBrush = new Subject<float>();
            _obsBrush.Subscribe(OnNextBrush);
        }

        public override void SetDebugValue(float value)
        {
            // Halved because the same delta goes to both halves; target 100 from Value 60 sends
            // +20 to each.
            var delta = (value - Value) / 2;

            _obsBrush.OnNext(delta);
            _obsCleaner.OnNext(delta);
        }

        protected override void OnNext(float delta)
        {
            // If one half saturates, its share is lost: brush 50, cleaner 30 and delta +20 give 10
            // each, so brush stays 50, cleaner becomes 40 and Value becomes 90.
            var half = delta / 2;
            _obsBrush.OnNext(half);
            _obsCleaner.OnNext(half);
            
            if (Value < 0)
                Value = 0;

            if (Value > 100)
                Value = 100;
            
            // Raised once, after both halves have updated Value.
            ValueChanged(Value);
        }

        private void OnNextCleaner(float delta)
        {
            ValueCleaner += delta;

            if (ValueCleaner < 0)
                ValueCleaner = 0;

            if (ValueCleaner > MaxValue)
            {
                ValueCleaner = MaxValue;
            }
            Value = ValueBrush + ValueCleaner;
        }
        
        private void OnNextBrush(float delta)
        {
            ValueBrush += delta;

            if (ValueBrush < 0)
                ValueBrush = 0;

            if (ValueBrush > MaxValue)
            {
                ValueBrush = MaxValue;
            }
            Value = ValueBrush + ValueCleaner;
        }

        [JsonIgnore]
        public ISubject<float> SubjectCleaner => _obsCleaner;
        
        [JsonIgnore]
        public ISubject<float> SubjectBrush => _obsBrush;
    }
}
