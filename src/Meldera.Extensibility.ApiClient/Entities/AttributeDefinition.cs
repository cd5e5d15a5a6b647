/*
 * Defines a custom attribute for a division: its name, value type and the entity type it applies
 * to, with static and read-only flags and the list of allowed values.
 */
using System.Collections.Generic;

namespace Meldera.Extensibility.ApiClient.Entities
{
    public class AttributeDefinition
    {
        public long Id { get; set; }

        public long DivisionId { get; set; }

        public string AttributeName { get; set; }

        public bool IsStatic { get; set; }

        public bool IsReadOnly { get; set; }

        public string ValueType { get; set; }

        public string EntityType { get; set; }

        public List<ListAttributeValue> ListValues { get; set; }      
    }
}
