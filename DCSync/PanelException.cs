/// <summary>
/// Исключение с дополнительным описанием.
/// </summary>
internal sealed class PanelException : System.Exception
{
    /// <summary>
    /// Дополнительное описание.
    /// </summary>
    private string detail;

    /// <summary>
    /// Создает объект <see cref="PanelException"/>. Инициализирует описание <c>detail</c>, сообщение <c>message</c>.
    /// </summary>
    /// <param name="detail">Дополнительное описание.</param>
    /// <param name="message">Сообщение об ошибке.</param>
    public PanelException(string detail, string message) : base(message)
    {
        // A null detail is stored as an empty string, so GetDetail never returns null.
        if (detail == null)
        this.detail = string.Empty;
        else
        {
            this.detail = detail;
        }
    }

    #region Методы

    /// <summary>
    /// Возвращает дополнительное описание.
    /// </summary>
    /// <returns>Дополнительное описание.</returns>
    public string GetDetail()
    {
        // This text is kept apart from the exception Message.
        return detail;
    }

    #endregion Методы
}
