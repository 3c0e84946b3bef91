using System.Threading;

namespace VALBERIO.Common
{
    public static class Delay
    {
        public static uint Btn = 0;

        /// <summary>
        /// Fires once when due and then closes input; the -1 due time keeps it idle until End
        /// schedules it.
        /// </summary>
        private static Timer _timer = new Timer((b) => CanInput = false, null, -1, -1);
        private static bool CanInput = true;

        private static int _isSuperYes;
        private static int IsSuperYes()
        {
            return _isSuperYes;
        }

        public static int SuperYes
        {
            set { _isSuperYes = value; }
        }

        public static bool Yes
        {
            get { return CanInput || _isSuperYes == 1; }
        }

        private static void IsEnterYes(bool b)
        {
            CanInput = b;
            if (CanInput)
                End(8000);
        }

        public static void Start()
        {
            IsEnterYes(true);
        }

        /// <summary>
        /// Reads and clears the pending button in one step, so a press counts once; a mismatch
        /// blocks and leaves input unchanged.
        /// </summary>
        public static bool Invalid(uint btnNum)
        {
            uint tmp = Btn;
            Btn = 0;
            if (tmp != btnNum)
                return true;
            // A match opens input and schedules closing after 8000 ms.
            IsEnterYes(true);
            return false;
        }

        public static void End()
        {
            End(200);
        }

        public static void End(int milliseconds)
        {
            // Reschedules the one-shot timer, replacing any pending close.
            _timer.Change(milliseconds, -1);
        }
    }
}
