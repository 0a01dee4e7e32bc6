using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.Loader
{
    public class StudentLoader : AbstractLoader<IEnumerable<Student>>
    {
        public StudentLoader(LoadHandler handler, IEndpointClient client) : base(handler, client) { }

        public override Task Load()
        {
            // The list is taken once, so the session and the handler see the same student objects.
            return RunIt(() => Client.GetStudents(Token, true).ToList(), students =>
            {
                // Saved to the session before the handler is notified, as the registration loader
                // does.
                SystemConfiguration.SessionState.Students = students;
                Handler.OnStudentsLoaded(students);
            });
        }
    }
}
