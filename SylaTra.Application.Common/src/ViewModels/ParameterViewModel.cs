/*
 * Lets a view model reached through Shell navigation receive a typed object: the query carries
 * only a key under "parameter", ParameterHelper looks up the stored value of type T, and the
 * subclass gets it through OnParameterChange. A missing key or an unfound value ends the call with
 * only a debug log.
 */
using System.Collections.Generic;
using System.Threading.Tasks;
using SylaTra.Application.Common.Logging;
using Xamarin.Forms;

namespace SylaTra.Application.Common.ViewModels
{
    public abstract class ParameterViewModel<T> : BaseFormsViewModel, IQueryAttributable
    {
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
                // ApplyQueryAttributes returns without waiting for OnParameterChange, so a failure
                // is only logged here and never reaches the navigation caller.
                if (t.IsFaulted)
                    Log.Error($"{instanceName} OnParameterChange failed.", t.Exception);

                Log.Debug($"{instanceName} ApplyQueryAttributes Completed");
            });
        }

        protected abstract Task OnParameterChange(T parameter);
    }
}
