using System.Collections.Generic;
using System.Windows.Forms;

#pragma warning disable 0649 // "Поле x" никогда не присваивается и всегда будет иметь значение по умолчанию

/// <summary>
/// Управляет переключением между панелями.
/// </summary>
internal sealed class PanelAnimator
{
    /// <summary>
    /// Владелец.
    /// </summary>
    private Carousel owner;

    /// <summary>
    /// Список панелей.
    /// </summary>
    private List<Panel> panels = new List<Panel>();

    /// <summary>
    /// Активная панель.
    /// </summary>
    private Panel activePanel;

    /// <summary>
    /// Вспомогательная панель.
    /// </summary>
    private Panel otherPanel;

    /// <summary>
    /// Позиция панели <c>activePanel</c> в списке панелей <c>panels</c>.
    /// </summary>
    private int activePanelIndex;

    /// <summary>
    /// Таймер изменения панели.
    /// </summary>
    private Timer changeTimer;

    /// <summary>
    /// Направления изменения панели.
    /// </summary>
    private int changeDirection;

    /// <summary>
    /// Создает объект <see cref="PanelAnimator"/>. Инициализирует необходимые компоненты.
    /// </summary>
    /// <param name="owner">Владелец панелей.</param>
    public PanelAnimator(Carousel owner)
    {
        // Only the owner is stored here; the panel list starts empty, the panels and timer stay
        // null, and the index and direction stay zero until assigned elsewhere.
        this.owner = owner;
    }
}
