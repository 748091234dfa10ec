namespace Resto.Front.Api.Coperto
{
    /// <summary>
    /// Chooses which variant of the cover-charge popup is shown.
    /// </summary>
    public enum CopertoPopupType
    {
        /// <summary>
        /// Упрощенный вариант.
        /// </summary>
        Simple,
        /// <summary>
        /// Расширенный вариант.
        /// </summary>
        Extended,
        Always,
    }
}
