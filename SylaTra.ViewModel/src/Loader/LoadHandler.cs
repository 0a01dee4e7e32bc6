/*
 * Builds loaders by type, handing each one this handler and the shared endpoint client, and passes
 * their results on to subscribers through events.
 */
using System;
using System.Collections.Generic;
using SylaTra.Application.Common;
using SylaTra.Application.Common.Models;

namespace SylaTra.ViewModel.Loader
{
    /// <summary>
    /// Creates the loaders and tells the view model what they loaded.
    /// </summary>
    public class LoadHandler
    {
        private readonly IEndpointClient _client;

        public LoadHandler(IEndpointClient client)
        {
            _client = client;
        }

        public event EventHandler<IEnumerable<Student>> StudentsLoaded;

        public event EventHandler<RegisterGreenLightAccount> GreenlightRegistrationLoaded;

        /// <summary>
        /// Activator.CreateInstance needs T to have a public constructor taking this handler and an
        /// IEndpointClient, or it throws at run time; each call makes a new loader.
        /// </summary>
        public T GetLoader<T>() => (T)Activator.CreateInstance(typeof(T), this, _client);

        /// <summary>
        /// Handlers run at once on the calling thread; with no subscriber, the result is dropped.
        /// </summary>
        public void OnStudentsLoaded(IEnumerable<Student> students) => StudentsLoaded?.Invoke(this, students);

        public void OnGreenlightRegistrationLoaded(RegisterGreenLightAccount registration) => GreenlightRegistrationLoaded?.Invoke(this, registration);
    }
}
