/*
 * Metadata for a stored blob: its id and division, description, category strings and group name.
 */
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class Blob
    {
        public long Id { get; set; }

        public long DivisionId { get; set; }

        public string Description { get; set; }

        public List<string> Categories { get; set; }

        public string Group { get; set; }
    }
}
