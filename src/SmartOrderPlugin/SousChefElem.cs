/*
 * Describes one entry by section, table number, order Guid, number, product Guid and name. It is a
 * plain class with no serialization attributes.
 */
#pragma warning disable 618

namespace SmartOrderPlugin
{
    #region usings

    using System;

    #endregion

    public class SousChefElem
    {
        public String Sect { get; set; }
        public int Table { get; set; }
        public Guid Order { get; set; }
        public int Num { get; set; }
        public Guid Prod { get; set; }
        public String Name { get; set; }
    }
}
