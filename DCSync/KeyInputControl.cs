using System;
using System.Windows.Forms;

/// <summary>
/// Элемент управления с набором панелей.
/// </summary>
internal sealed partial class KeyInputControl : UserControl
{
    /// <summary>
    /// Главный обработчик.
    /// </summary>
    public IAppActionHandler Handler;

    /// <summary>
    /// Делегат для нажатия клавиши.
    /// </summary>
    private Action<KeyPressEventArgs> keyPressHandler;

    /// <summary>
    /// Делегат для нажатия клавиши (KeyDown).
    /// </summary>
    private Action<KeyEventArgs> keyDownHandler;

    /// <summary>
    /// Панели.
    /// </summary>
    private Panel[] panels;

    /// <summary>
    /// Текущая панель.
    /// </summary>
    private int currentPanelIndex;

    /// <summary>
    /// Контейнер компонентов.
    /// </summary>
    private System.ComponentModel.IContainer components;

    /// <summary>
    /// PictureBox с картинкой.
    /// </summary>
    private PictureBox pictureBox;

    /// <summary>
    /// Инициализация элемента управления.
    /// </summary>
    public KeyInputControl()
    {
        // Builds the designer-made child controls and may create the components container that
        // Dispose later releases.
        InitializeComponent();
        // The control itself is skipped when the user moves focus with the Tab key.
        this.TabStop = false;
    }

    #region Методы

    /// <summary>
    /// Освобождает все ресурсы, занятые во время выполнения метода.
    /// </summary>
    /// <param name="disposing">Принимает значение <c>true</c>, если управляемые ресурсы должны быть освобождены; в противном случае принимает значение <c>false</c>.</param>
    protected override void Dispose(bool disposing)
    {
        // The components container can stay null, so it is checked first; on the finalizer path,
        // where disposing is false, managed objects are left alone.
        if (disposing && this.components != null)
        {
            this.components.Dispose();
        }

        // The base call always runs, even when components is null, so the UserControl still
        // releases its own handle and child controls.
        base.Dispose(disposing);
    }

    #endregion Методы
}
