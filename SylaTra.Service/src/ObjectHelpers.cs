/*
 * Two object-copy helpers. Cast builds a new T and copies every public property whose name also
 * exists on the source by reflection; Clone deep-copies through a Newtonsoft JSON round trip.
 */
using System.Linq;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Reflection;

namespace SylaTra.Service
{
    public static class ObjectHelpers
    {
        /// <summary>
        /// T needs a public parameterless constructor, and a null source throws at GetType. Values
        /// are assigned as they are, so reference-typed properties end up shared with the source. A
        /// same-named property of an unassignable type makes SetValue throw.
        /// </summary>
        public static T Cast<T>(this Object myobj)
        {
            var objectType = myobj.GetType();
            var target = typeof(T);
            var result = (T)Activator.CreateInstance(target, false);
            var sourceProperties = from source in objectType.GetMembers().ToList()
                    where source.MemberType == MemberTypes.Property
                    select source;
            IEnumerable<MemberInfo> targetProperties;
            targetProperties = from source in target.GetMembers().ToList()
                where source.MemberType == MemberTypes.Property
                select source;
            // The filter compares targetProperties with itself, so it keeps every property of T.
            // Properties that the source lacks are dropped by the null check below.
            var members = targetProperties.Where(memberInfo => targetProperties.Select(c => c.Name)
               .ToList().Contains(memberInfo.Name)).ToList();

            foreach (var memberInfo in members)
            {
                var targetProperty = typeof(T).GetProperty(memberInfo.Name);
                var sourceProperty = myobj.GetType().GetProperty(memberInfo.Name);
                // Target properties with no same-named source property keep T's default.
                if (sourceProperty == null) continue;
                var value = sourceProperty.GetValue(myobj, null);
                targetProperty.SetValue(result, value, null);
            }

            return result;
        }

        /// <summary>
        /// Null gives default(T). Only what Newtonsoft serializes survives the round trip, so
        /// ignored or non-public state is lost.
        /// </summary>
        public static T Clone<T>(T source)
        {
            if (ReferenceEquals(source, null))
            {
                return default(T);
            }

            // Replace makes deserialization build fresh collections instead of adding into ones a
            // constructor or initializer already made, so those contents are not mixed in with the
            // copied items.
            var deserializeSettings = new JsonSerializerSettings
            {
                ObjectCreationHandling = ObjectCreationHandling.Replace
            };

            return JsonConvert.DeserializeObject<T>(JsonConvert.SerializeObject(source), deserializeSettings);
        }

    }
}
