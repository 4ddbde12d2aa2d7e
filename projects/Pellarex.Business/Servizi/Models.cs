/*
 * Plain records for a sale and its parts. ScontrinoTilby holds header values, lists of sale_item,
 * payment, sale_document and price_change, and a single customer. Each sale_item carries its own
 * price_change list.
 */
using System;
using System.Collections.Generic;

namespace Pellarex.Servizi
{
    public class ScontrinoTilby
    {
		public ScontrinoTilby()
		{
            // Every collection and the customer are created here except sale_items, which stays
            // null until assigned, so code that adds items must set it first.
            sale_customer = new customer();
            payments = new List<payment>();
            sale_documents = new List<sale_document>();
            price_changes = new List<price_change>();
		}
		public int id { get; set; }
        /// <summary>
        /// Non-nullable, so it stays DateTime.MinValue when never set.
        /// </summary>
        public DateTime created_at { get; set; }
        public DateTime closed_at { get; set; }
        public string name { get; set; }
        public decimal amount { get; set; }
        public string lottery_code { get; set; }
        public int seller_id { get; set; }
        public string seller_name { get; set; }
        /// <summary>
        /// Nullable, so null means no value was given, whereas the other ints here default to 0.
        /// </summary>
        public int? sale_parent_id { get; set; }

        public List<sale_item> sale_items { get; set; }
        public customer sale_customer { get; set; }
        public List<payment> payments { get; set; }
        public List<sale_document> sale_documents { get; set; }
        public List<price_change> price_changes { get; set; }

    }


    public class sale_item
    {
		public sale_item()
		{
            // Starts empty so per-item price changes can be added without a null check.
            price_changes = new List<price_change>();
		}
		public int id { get; set; }
		public string type { get; set; }
		public string sku { get; set; }
		public string name { get; set; }
		public decimal quantity { get; set; }
		public decimal price { get; set; }
		public int department_id { get; set; }
		public string department_name { get; set; }
		public List<price_change> price_changes { get; set; }

	}
    public class customer
    {
        public int customer_id { get; set; }

	}
    public class payment
    {
        public int sale_id { get; set; }
        public int payment_method_type_id { get; set; }
        public decimal amount { get; set; }
    }


    public class sale_document
    {
        public int id { get; set; }
        public int? sequential_number { get; set; }
        public string printer_serial { get; set; }
    }

    public class price_change
    {
        public int index { get; set; }
        public int? sale_item_id { get; set; }
        public string type { get; set; }
        public decimal value { get; set; }
    }
}
