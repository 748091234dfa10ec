using System;
using System.Collections.Generic;

namespace SmartOrderPlugin
{
    /// <summary>
    /// Предварительно рассчитанная информация о цене товара и его модификаторов (в блюде)
    /// </summary>
    public class PreliminaryProduct
    {
        /// <summary>
        /// Id блюда
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Количество блюд
        /// </summary>
        public decimal Amount { get; set; }

        /// <summary>
        /// Список модификаторов и их кол-во
        /// </summary>
        public List<PreliminaryModifier> Modifiers { get; set; }

        /// <summary>
        /// Id размера блюда
        /// </summary>
        public Guid ProductSizeId { get; set; }
    }

    /// <summary>
    /// Предварительно рассчитанная информация о модификаторе блюда
    /// </summary>
    public class PreliminaryModifier
    {
        /// <summary>
        /// Id модификатора
        /// </summary>
        public Guid Id { get; set; }

        /// <summary>
        /// Количество модификаторов
        /// </summary>
        public Int32 Amount { get; set; }

        /// <summary>
        /// Является ли модификатор дочерним модификатором
        /// </summary>
        public bool IsChildModifier { get; set; }
    }
}
