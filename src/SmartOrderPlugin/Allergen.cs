/*
 * Plain data holder linking an allergen's code and name to a list of product Guids.
 */
using System;
using System.Collections.Generic;

namespace SmartOrderPlugin
{
    public class Allergen
    {
        public Guid Id { get; set; }

        public List<Guid> Products { get; set; }

        public string Code { get; set; }

        public string Name { get; set; }
    }
}
