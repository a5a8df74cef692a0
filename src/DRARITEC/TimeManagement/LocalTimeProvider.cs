using System;

namespace DRARITEC.TimeManagement {
    public interface ILocalTimeProvider {
        DateTime GetLocalTime();
    }
    
    public class LocalTimeProvider : ILocalTimeProvider {
        public DateTime GetLocalTime() {
            return DateTime.Now;
        }
    }
}
