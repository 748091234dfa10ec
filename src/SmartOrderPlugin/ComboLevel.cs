namespace SmartOrderPlugin
{
    /// <summary>
    /// A dish's place in a combo. NotCombo covers every dish outside a combo, and the other three
    /// values place it inside one.
    /// </summary>
    public enum ComboLevel
    {
        /// <summary>
        /// Блюдо не является комбинированным.
        /// </summary>
        NotCombo,
        /// <summary>
        /// Блюдо является головой комбинированного элемента.
        /// </summary>
        ComboHeader,
        /// <summary>
        /// Блюдо является позицией в комбинированном элементе
        /// </summary>
        ComboItem,
        /// <summary>
        /// Блюдо является модификатором внутри комбинированного элемента
        /// </summary>
        ComboModifier,
    }
}
