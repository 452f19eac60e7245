/*
 * Holds one student's row in a batch subscribe list (id, head image, name) with the goods offered
 * to that student. Each goods item carries its own Selected and NoSubscribe flags, and only
 * BatchSubscribeItem uses the PropertyChanged attribute for notification.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using PropertyChanged;

namespace Math.Teacher
{
    [AddINotifyPropertyChangedInterface]
    public class BatchSubscribeItem
    {
        public string StudentId { get; set; } = string.Empty;

        public string HeadImage { get; set; } = string.Empty;

        public string Name { get; set; } = string.Empty;

        /// <summary>
        /// Unlike the string properties, GoodsList has no initializer and stays null until
        /// assigned.
        /// </summary>
        public List<SubcribeGoodsItem> GoodsList { get; set; }

        public int GoodsCount { get; set; }
    }

    public class SubcribeGoodsItem : INotifyPropertyChanged
    {
        public int GoodsId { get; set; }

        public string GoodsCode { get; set; }

        public string GoodsName { get; set; }

        public bool Selected { get; set; }

        /// <summary>
        /// A new goods item starts with NoSubscribe true and Selected false.
        /// </summary>
        public bool NoSubscribe { get; set; } = true;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
