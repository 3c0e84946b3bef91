using System;
using System.Collections.Generic;
using VALBERIO.Common;
using System.Drawing;

namespace VALBERIO.DashUI
{
    #region Click_Events
    /// <summary>
    /// appIndex is the value passed to IAppTile.Init.
    /// </summary>
    public delegate void AppClickedEventHandler(int appIndex);
    #endregion Click_Events

    #region Launch_System_Interfaces
    public interface IDashView : IAppView
    {
        System.Action SettingsBtnPressed { get; set; }
        string SettingsName { get; set; }

        void SetSettingsImage(Object img);

        /// <summary>
        /// Each tile in btns is placed on the dashboard, 4 a page when maxAppsPerPage is 4, else 9.
        /// </summary>
        void SetupDashboardUI(
            List<IAppTile> btns,
            int maxAppsPerPage, 
            string settingsImagePath,
            string logoImagePath,
            Color backColor);
    }

    public interface IAppTile : IControl
    {
        /// <summary> Set up the current tile </summary>
        /// <param name="friendlyName">what gets displayed</param>
        /// <param name="rgbSecond">second color</param>
        /// <param name="rgbMain">main colors</param>
        /// <param name="appName">Execute this app</param>
        /// <param name="appIndex">used by the event producer</param>
        void Init(string friendlyName, System.Drawing.Color rgbSecond, System.Drawing.Color rgbMain, string appName, int appIndex);

        event AppClickedEventHandler AppClicked; 
    }

    public interface IDCUplinkTile : IAppTile
    {
        /// <summary>
        /// Adds a licensing state to the uplink tile; other tiles do not have it.
        /// </summary>
        bool Licensed { get; set; }
    }
    #endregion Launch_System_Interfaces
}
