using SylaTra.Application.Common.Logging;

namespace SylaTra.Application.Common.ViewModels
{
    using System.Collections.Generic;
    using System.Threading.Tasks;
    using Xamarin.Forms;
    /// <summary>
    /// Refreshable ViewModel to Pass Parameters
    /// </summary>

    public abstract class RefreshableParameterViewModel<T> : RefreshableFormsViewModel, IQueryAttributable
    {
        /// <summary>
        /// The "parameter" query value is a key resolved through ParameterHelper. An absent key, or
        /// one that resolves to nothing, returns after logging and calls no subclass code.
        /// </summary>
        public void ApplyQueryAttributes(IDictionary<string, string> query)
        {
            string instanceName = "[" + this.GetType().Name + "]";
            Log.Debug($"{instanceName} ApplyQueryAttributes");

            //ensure we have a parameter key
            if (!query.ContainsKey("parameter"))
            {
                Log.Debug($"{instanceName} ApplyQueryAttributes Completed");
                return;
            }

            string parameterKey = query["parameter"];
            T item;

            //ensure we have a result
            if (!ParameterHelper.Instance.TryGetParameter(parameterKey, out item))
            {
                Log.Debug($"{instanceName} could not locate parameter with key: {parameterKey}.  ApplyQueryAttributes Completed");
                return;
            }

            Log.Debug($"{instanceName} ApplyQueryAttributes Has Parameter of {typeof(T).Name}");

            //pass result to virtual method for input processing; its end, or its error, is logged once it ends
            OnParameterChange(item).ContinueWith(t =>
            {
                if (t.IsFaulted)
                    Log.Error($"{instanceName} OnParameterChange failed.", t.Exception);

                Log.Debug($"{instanceName} ApplyQueryAttributes Completed");
            });
        }

        /// <summary>
        /// Called with the resolved item only when the lookup succeeds.
        /// </summary>
        protected abstract Task OnParameterChange(T parameter);
    }
}
