using VALBERIO.DashUI;

namespace VALBERIO.Dashboard
{
    public abstract class AppControlAbs : ControlAbs
    {
        //应用逻辑对象
        private ControlLogic _cntlLogic;

        public AppControlAbs(AppInfo info)
            : base(info)
        {
            // Each app owns its own logic object, which is disposed in OnCleanup.
            _cntlLogic = new ControlLogic();
            _cntlLogic.AppInfo = info;
        }

        /// <summary>
        /// 应用逻辑操作对象
        /// </summary>
        public ControlLogic Logic
        {
            get { return _cntlLogic; }
        }

        protected override void OnCleanup()
        {
            // Failures while disposing the logic are swallowed so that disposal of the view still
            // follows.
            try
            {
                if (_cntlLogic != null)
                {
                    _cntlLogic.Dispose();
                }
            }
            catch { }
        }
    }
}
