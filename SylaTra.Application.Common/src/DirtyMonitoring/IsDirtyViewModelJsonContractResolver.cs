using System.Reflection;
using System.Windows.Input;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using SylaTra.Application.Common.ViewModels;

namespace SylaTra.Application.Common.DirtyMonitoring
{
    /// <summary>
    /// Picks what the IsDirty hash covers: the settable data of the concrete view model and of
    /// the objects it holds. The base view models' own state (busy flag, badges, IsDirty itself)
    /// and commands are left out.
    /// </summary>
    public class IsDirtyViewModelJsonContractResolver : DefaultContractResolver
    {
        public static readonly IsDirtyViewModelJsonContractResolver Instance = new IsDirtyViewModelJsonContractResolver();

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            JsonProperty property = base.CreateProperty(member, memberSerialization);

            property.Ignored = !property.Writable
                || typeof(ICommand).IsAssignableFrom(property.PropertyType)
                || member.DeclaringType.IsAssignableFrom(typeof(BaseFormsViewModel));

            return property;
        }
    }
}
