using System;
using System.Threading;

namespace VALBERIO.Common
{
    /// <summary>
    ///  独立线程中的计时器
    /// </summary>
    public class TimerEx : IDisposable
    {
        private Timer _t;

        private bool _disposed;

        private int _elapsed;

        private int _interval;

        /// <summary>
        /// 经过的毫秒
        /// </summary>
        public int Elapsed
        {
            get { return _elapsed; }
        }

        public int Interval
        {
            get { return _interval; }
            set { _interval = value; }
        }

        public Action Tick;

        public TimerEx()
        {
            _t = new Timer(T_tick, null, -1, -1);
        }

        void T_tick(object state)
        {
            // Elapsed is counted as ticks times interval, not measured; with 50 ms, the fourth
            // tick gives 200.
            _elapsed += _interval;
            // Tick runs on a pool thread, not the screen thread.
            if (Tick != null)
                Tick();
        }

        public void Start()
        {
            _elapsed = 0;
            // A zero or negative interval only resets Elapsed and does not start the timer.
            if (_interval > 0)
                _t.Change(_interval, _interval);
        }

        public void Stop()
        {
            // The -1, -1 pair halts callbacks; Elapsed keeps its value until the next Start.
            _t.Change(-1, -1);
        }

        public void Dispose()
        {
            // A second call does nothing.
            if (_disposed)
                return;

            _disposed = true;
            GC.SuppressFinalize(this);

            try
            {
                if (_t != null)
                {
                    _t.Dispose();
                }
            }
            catch { _t = null; }
        }

    }
}
