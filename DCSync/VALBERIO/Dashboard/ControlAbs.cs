using VALBERIO.DashUI;
using System;

namespace VALBERIO.Dashboard
{
    /// <summary>
    /// 提供控制层基类
    /// </summary>
    public abstract class ControlAbs : IDisposable
    {
        //应用视图
        private IAppView _view;

        //三层结构之应用对象
        private AppInfo _info;

        private bool _disposed;

        public ControlAbs(AppInfo info)
        {
            _info = info;
        }

        /// <summary>
        /// 应用可视化对象
        /// </summary>
        public IAppView App
        {
            get
            {
                // The view is created lazily on first access, and OnViewCreated runs once right
                // after.
                if (_view == null)
                {
                    _view = GetNewViewInstance();

                    OnViewCreated();
                }
                return _view;
            }
        }

        public AppInfo AppInfo
        {
            get { return _info; }
        }

        /// <summary>
        /// Runs once only: OnCleanup first, then the view is disposed; errors from the view are
        /// swallowed.
        /// </summary>
        public void Dispose()
        {
            if (_disposed)
                return;
            _disposed = true;
            // Cleanup runs before the view is disposed, so subclasses can still use it.
            OnCleanup();
            try
            {
                // A view that was never accessed is not created here.
                if (_view != null)
                {
                    _view.Dispose();
                }
            }
            catch { }
            GC.SuppressFinalize(this);
        }

        //字段修改后更新界面字段信息
        public abstract void OnModifyFieldInfo();

        //应用开始
        public abstract bool OnStart();

        public abstract void OnKeyUpPreview(int keyCode);

        public abstract void OnKeyPressPreview(char c);

        public abstract void OnMouseMove();
        protected abstract IAppView GetNewViewInstance();

        protected abstract void OnViewCreated();

        protected abstract void OnCleanup();
    }
}
