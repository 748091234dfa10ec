/*
 * Describes a loyalty-card customer as a JSON data contract holding identity, contact data, a card
 * number, one wallet with its balance and the full wallet list. Every member omits its default
 * value, so Guid.Empty ids, null strings and a zero balance are left out of the output.
 */
using Resto.Front.Api.Data.Orders;
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using System.Windows;

namespace SmartOrderPlugin
{
    [DataContract]
    [Serializable]
    public class Customer
    {
        [DataMember(EmitDefaultValue = false)]
        public Guid Id { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Name { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string CardNumber { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Phone { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Email { get; set; }
        /// <summary>
        /// WalletId and Wallet name a single wallet while Wallets holds the whole list; nothing
        /// here keeps them in step.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public Guid WalletId { get; set; }

        [DataMember(EmitDefaultValue = false)]
        public string Wallet { get; set; }
        [DataMember(EmitDefaultValue = false)]
        public decimal Balance { get; set; }

        /// <summary>
        /// A null list is omitted. Its element type comes from the card wallet response class,
        /// so it must be serializable too.
        /// </summary>
        [DataMember(EmitDefaultValue = false)]
        public List<iikoCard.UserWalletsResponse.UserWallet> Wallets { get;  set; }
    }
}
