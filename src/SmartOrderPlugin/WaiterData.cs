using System;
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace SmartOrderPlugin
{
    /// <summary>
    /// «Главный» класс, сериализуется через DataContract и передаётся на клиент
    /// </summary>
    [Serializable, DataContract]
    public class WaiterData
    {
        //Guid токена
        [DataMember(EmitDefaultValue = false)]
        public System.Guid Id { get; set; }

        //Фио
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        //Сумма выручки (число)
        [DataMember(EmitDefaultValue = false)]
        public decimal Sum { get; set; }

        /// <summary>
        /// The wire name is "Rev", not the property name, so the property can be renamed freely,
        /// but changing the Name string breaks clients that read "Rev". Because EmitDefaultValue is
        /// false, a value of 0 is left out of the payload entirely, and the client must treat a
        /// missing "Rev" as 0.
        /// </summary>
        [DataMember(Name = "Rev", EmitDefaultValue = false)]
        public int Revision { get; set; }

        /// <summary>
        /// This goes on the wire as "PVer". Zero is omitted, so a client reading an absent "PVer"
        /// has to fall back to 0 rather than fail.
        /// </summary>
        [DataMember(Name = "PVer", EmitDefaultValue = false)]
        public int PrinterVersion { get; set; }

        //Отображать ли меню
        [DataMember(EmitDefaultValue = false)]
        public int Menu { get; set; }

        //Отображать ли су-шефа
        [DataMember(EmitDefaultValue = false)]
        public int Sous { get; set; }

        /// <summary>
        /// The short key "Dcnt" is what clients match on, so keep it stable even if the property is
        /// renamed. A count of 0 is never emitted.
        /// </summary>
        [DataMember(Name = "Dcnt", EmitDefaultValue = false)]
        public int DiscountCount { get; set; }

        /// <summary>
        /// This is serialized as "Prct". The value is an int, so fractional values cannot be
        /// carried, and 0 is dropped from the output.
        /// </summary>
        [DataMember(Name = "Prct", EmitDefaultValue = false)]
        public int PercentRate { get; set; }

        /// <summary>
        /// The key "Bnqs" is fixed by the Name argument. A zero balance does not appear in the
        /// payload at all.
        /// </summary>
        [DataMember(Name = "Bnqs", EmitDefaultValue = false)]
        public int BonusPoints { get; set; }

        //защищённая предоплата
        [DataMember(EmitDefaultValue = false)]
        public int Pref { get; set; }

        /// <summary>
        /// This goes out as "Rmtp". When the count is 0 the member is omitted, so clients need a
        /// default of 0.
        /// </summary>
        [DataMember(Name = "Rmtp", EmitDefaultValue = false)]
        public int RemoteTipCount { get; set; }

        //Подсчёт коперто
        [DataMember(EmitDefaultValue = false)]
        public int Coperto { get; set; }

        //Список секций
        [DataMember(EmitDefaultValue = false)]
        public List<Sect> Sections { get; set; }

        //Список столов
        [DataMember(EmitDefaultValue = false)]
        public List<TableElement> Tables { get; set; }

        // Список "внутренних" (для торпедо) су-шефов
        [DataMember(EmitDefaultValue = false)]
        public List<SousChefElem> SousChef { get; set; }

        /// Операция резервации столиков
        [DataMember(EmitDefaultValue = false)]
        public List<ReserveElement> Reserves { get; set; }

        //лого для главного экрана
        [DataMember(EmitDefaultValue = false)]
        public string Logo { get; set; }

        //Кастомная кнопка ком из плагина Убыток
        [DataMember(EmitDefaultValue = false)]
        public bool Como { get; set; } = true;

        //номер последнего Z-отчёта
        [DataMember(EmitDefaultValue = false)]
        public long LastZReport { get; set; }
    }

    /// <summary>
    /// Класс обвязка для пользовательской секции
    /// </summary>
    [Serializable, DataContract]
    public class Sect
    {
        //id пользовательской секции
        [DataMember(EmitDefaultValue = false)]
        public System.Guid Id { get; set; }

        //название пользовательской секции
        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        //Режим открытия экрана
        [DataMember(EmitDefaultValue = false)]
        public int Open { get; set; }

        //Система выставления счетов
        [DataMember(EmitDefaultValue = false)]
        public int Bill { get; set; }

        //Отображать ли меню
        [DataMember(EmitDefaultValue = false)]
        public int Menu { get; set; }

        //Запретить ввод комментариев
        [DataMember(EmitDefaultValue = false)]
        public bool CommentsDisabled { get; set; }

        //Запретить разделение и объединение позиций
        [DataMember(EmitDefaultValue = false)]
        public bool ItemsGroupingDisabled { get; set; }

        //Запретить разделение на блюда
        [DataMember(EmitDefaultValue = false)]
        public bool CoursesDisabled { get; set; }

        //Guid ценовой категории пользовательской секции
        [DataMember(EmitDefaultValue = false)]
        public System.Guid PriceCategory { get; set; }

        //Guid ценовой категорий по умолчанию для панели
        [DataMember(EmitDefaultValue = false)]
        public System.Guid DefaultOrderType { get; set; }
    }
}
