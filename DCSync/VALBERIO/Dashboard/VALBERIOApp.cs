using VALBERIO.Common;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace VALBERIO.Dashboard
{
    //标准系Line应用程序
    public class VALBERIOApp : UserControl, IApp
    {
        /// <summary>
        /// Logic is not set by the constructor; Start and the input forwarders dereference it, so
        /// it must be assigned first.
        /// </summary>
        private IControlLogic _logic;
        private IContainer components;
        private Label TitleLab;
        private VALBERIOButton VALBERIOBtn2;
        private VALBERIOButton VALBERIOBtn1;
        private VALBERIOButton VALBERIOBtn3;

        public VALBERIOApp()
        {
            InitializeComponent();
            // The designer font is replaced here with one from DPI, so the designer value is not
            // the one shown.
            TitleLab.Font = DPI.GetFont(12f, FontStyle.Bold);
        }

        public Label TitleLabel
        {
            get
            {
                return TitleLab;
            }
        }

        public VALBERIOButton VALBERIOButton1
        {
            get
            {
                return VALBERIOBtn1;
            }
        }

        public VALBERIOButton VALBERIOButton2
        {
            get
            {
                return VALBERIOBtn2;
            }
        }

        public VALBERIOButton VALBERIOButton3
        {
            get
            {
                return VALBERIOBtn3;
            }
        }

        public IControlLogic Logic
        {
            get { return _logic; }
            set { _logic = value; }
        }

        //返回应用支持的字段信息
        public virtual List<AppFieldInfo> GetFieldInfo()
        {
            // The base tile reports no field info and returns null; callers must handle null.
            return null;
        }

        public virtual Boolean Start()
        {
            // Both flags are passed as true; the result of Logic.Start is returned unchanged.
            return (Logic.Start(true, true));
            
        }

        /// <summary>
        /// 将应用的按键预处理流程传入Logic
        /// </summary>
        /// <param name="e"></param>
        public virtual void KeyPressPreview(KeyPressEventArgs e)
        {
            Logic.KeyPressPreview(e);
        }

        /// <summary>
        /// 将应用的按键预处理流程传入Logic
        /// </summary>
        /// <param name="e"></param>
        public virtual void KeyUpPreview(KeyEventArgs e)
        {
            Logic.KeyUpPreview(e);
        }


        private void VALBERIOApp_MouseMove(object sender, MouseEventArgs e)
        {
            // Every mouse move over the tile is forwarded to Logic.
            Logic.CntrlMouseMove();
        }

        /// <summary> 
        /// 清理所有正在使用的资源。
        /// </summary>
        /// <param name="disposing">如果应释放托管资源，为 true；否则为 false。</param>
        protected override void Dispose(bool disposing)
        {
            // components is only disposed on an explicit Dispose, not from the finalizer.
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region 组件设计器生成的代码

        /// <summary> 
        /// 设计器支持所需的方法 - 不要
        /// 使用代码编辑器修改此方法的内容。
        /// </summary>
        private void InitializeComponent()
        {
            this.TitleLab = new System.Windows.Forms.Label();
            this.VALBERIOBtn3 = new VALBERIOButton();
            this.VALBERIOBtn2 = new VALBERIOButton();
            this.VALBERIOBtn1 = new VALBERIOButton();
            this.SuspendLayout();
            // 
            // TitleLab
            // 
            this.TitleLab.BackColor = System.Drawing.Color.Black;
            this.TitleLab.ForeColor = System.Drawing.Color.White;
            this.TitleLab.Location = new System.Drawing.Point(0, 0);
            this.TitleLab.Name = "TitleLab";
            this.TitleLab.Size = new System.Drawing.Size(240, 20);
            this.TitleLab.Tag = "2";
            this.TitleLab.Text = "gznwstai";
            this.TitleLab.TextAlign = System.Drawing.ContentAlignment.TopCenter;
            // 
            // VALBERIOBtn3
            // 
            this.VALBERIOBtn3.AutoRefreshCount = true;
            this.VALBERIOBtn3.BackColor = System.Drawing.Color.Black;
            this.VALBERIOBtn3.CountTitle = "Fail";
            this.VALBERIOBtn3.ForeColor = System.Drawing.Color.White;
            this.VALBERIOBtn3.Location = new System.Drawing.Point(160, 259);
            this.VALBERIOBtn3.Name = "VALBERIOBtn3";
            this.VALBERIOBtn3.Size = new System.Drawing.Size(80, 46);
            this.VALBERIOBtn3.TabIndex = 33;
            this.VALBERIOBtn3.TabStop = false;
            this.VALBERIOBtn3.Tag = "-1";
            // 
            // VALBERIOBtn2
            // 
            this.VALBERIOBtn2.AutoRefreshCount = true;
            this.VALBERIOBtn2.BackColor = System.Drawing.Color.Black;
            this.VALBERIOBtn2.CountTitle = "Fail";
            this.VALBERIOBtn2.ForeColor = System.Drawing.Color.White;
            this.VALBERIOBtn2.Location = new System.Drawing.Point(80, 259);
            this.VALBERIOBtn2.Name = "VALBERIOBtn2";
            this.VALBERIOBtn2.Size = new System.Drawing.Size(80, 46);
            this.VALBERIOBtn2.TabIndex = 32;
            this.VALBERIOBtn2.TabStop = false;
            this.VALBERIOBtn2.Tag = "-2";
            // 
            // VALBERIOBtn1
            // 
            this.VALBERIOBtn1.AutoRefreshCount = true;
            this.VALBERIOBtn1.BackColor = System.Drawing.Color.Black;
            this.VALBERIOBtn1.CountTitle = "Fail";
            this.VALBERIOBtn1.ForeColor = System.Drawing.Color.White;
            this.VALBERIOBtn1.Location = new System.Drawing.Point(0, 259);
            this.VALBERIOBtn1.Name = "VALBERIOBtn1";
            this.VALBERIOBtn1.Size = new System.Drawing.Size(80, 46);
            this.VALBERIOBtn1.TabIndex = 31;
            this.VALBERIOBtn1.TabStop = false;
            this.VALBERIOBtn1.Tag = "-0";
            // 
            // VALBERIOApp
            // 
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
            this.BackColor = System.Drawing.Color.WhiteSmoke;
            this.Controls.Add(this.VALBERIOBtn3);
            this.Controls.Add(this.VALBERIOBtn2);
            this.Controls.Add(this.VALBERIOBtn1);
            this.Controls.Add(this.TitleLab);
            this.Name = "VALBERIOApp";
            this.Size = new System.Drawing.Size(240, 305);
            this.MouseMove += new System.Windows.Forms.MouseEventHandler(this.VALBERIOApp_MouseMove);
            this.ResumeLayout(false);
        }
        #endregion
    }
}
