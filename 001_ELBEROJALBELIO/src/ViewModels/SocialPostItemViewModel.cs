/*
 * Wraps a SocialPostItem with its icon file name and exposes type-based flags for item templates.
 */
using System;
using ELBERO.JALBELIO.Models;

namespace ELBERO.JALBELIO.ViewModels
{
    public class SocialPostItemViewModel
    {
        public SocialPostItem SocialPostItem { get; set; }

        public string Icon { get; set; }

        /// <summary>
        /// Read from SocialPostItem on every access, so it must be set before a binding evaluates
        /// these flags.
        /// </summary>
        public bool IsSocialInstagramVisible
        {
            get
            {
                return this.SocialPostItem.Type == Models.ePostType.Instagram;
            }
        }

        public bool IsSocialTwitterVisible
        {
            get
            {
                return this.SocialPostItem.Type == Models.ePostType.Twitter;
            }
        }
    }
}
