using VALBERIO.Common;
using VALBERIO.DashUI;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// 应用逻辑层
    /// </summary>
    public sealed class AppLogic : AppControlAbs
    {
        public AppLogic(AppInfo info)
            : base(info)
        {
        }

        public override void OnModifyFieldInfo()
        {
        }

        protected override IAppView GetNewViewInstance()
        {
            return CntlHelp.CreateView(typeof(IAppView)) as IAppView;
        }

        protected override void OnViewCreated()
        {
        }

        //应用启动后，更新界面
        public override bool OnStart()
        {
            // Reading App here creates the view the first time if it does not yet exist.
            if (Logic.Start(this.App, true, true))
            {
                return true;
            }
            return false;
        }

        public override void OnKeyUpPreview(int keyCode)
        {
            switch (keyCode)
            {
                // Only the up and down arrow keys act; other keys are ignored.
                case (int)Key.Up:
                    Logic.UpPressed();
                    break;

                case (int)Key.Down:
                    Logic.DownPressed();
                    break;
            }
        }

        public override void OnKeyPressPreview(char c)
        {
            Logic.KeyPressPreview(c);
        }

        /// <summary>
        /// 屏蔽在Btn表态口激活的Btn按钮
        /// </summary>
        public override void OnMouseMove()
        {
            // Any pointer movement clears the pending button, so a later Delay.Invalid check fails
            // for it.
            if (Delay.Btn == 0)
                return;
            Delay.Btn = 0;
        }

        protected override void OnCleanup()
        {
            // Keep this call so the logic object is still disposed.
            base.OnCleanup();
        }
    }
}
