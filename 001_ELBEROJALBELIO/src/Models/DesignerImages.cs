/*
 * Pairs an image id with its source string; it has no JSON key mapping.
 */
using System;

namespace ELBERO.JALBELIO.Models
{
    public class DesignerImages
    {
        public Guid Id { get; set; }
        public string Source { get; set; }
    }
}
