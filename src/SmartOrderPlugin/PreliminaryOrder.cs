using System;
using System.Collections.Generic;

namespace SmartOrderPlugin
{
    // Предварительный заказ (Для просчёта стоимости заказа в плагине)
    public class PreliminaryOrder
    {
        /// <summary>
        /// Время создания заказа
        /// </summary>
        public DateTime CreateTime { get; set; }

        /// <summary>
        /// Номер заказа
        /// </summary>
        public string Number { get; set; }

        /// <summary>
        /// Имя источника заказа
        /// </summary>
        public string OriginName { get; set; }
        
        /// <summary>
        /// Список предварительных заказанных блюд
        /// </summary>
        public List<PreliminaryProduct> Products { get; set; }
    }
}
