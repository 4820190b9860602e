/*
 * Describes a menu entry and its page; the constructor sets TargetType first because
 * CreatePageInstance reads it to build the page when none is passed in.
 */
using System;

using Xamarin.Forms;

namespace ELBERO.JALBELIO.Models
{
    public class MasterPageItem
    {
        public string Title { get; set; }
        public Type TargetType { get; set; }
        public Thickness Padding { get; set; }
        public double FontSize { get; set; }
        public Page Page { get; set; }
        public bool? IsSocial { get; set;  }

        public MasterPageItem(Type targetType, bool? isSocial = null, Page page = null)
        {
            this.TargetType = targetType;
            this.IsSocial = isSocial;
            this.Page = this.CreatePageInstance(page);
        }

        /// <summary>
        /// Throws unless TargetType is a Page type with a public parameterless constructor; a
        /// passed page is returned unchecked and nothing is stored on the item.
        /// </summary>
        public Page CreatePageInstance(Page pg = null)
        {
            if (pg == null)
                return (Page)Activator.CreateInstance(this.TargetType);
            else
                return pg;
        }
    }
}
