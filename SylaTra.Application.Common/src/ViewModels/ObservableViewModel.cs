using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;
using SylaTra.Application.Common.Helpers;

namespace SylaTra.Application.Common.ViewModels
{
    public class ObservableViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when property changed.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = this.GetPropertyNameFromExpression(property);
            RaisePropertyChanged(name);
        }

        protected void RaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Sets the storage property and raises the notification
        /// </summary>
        /// <param name="storage">The backing field.</param>
        /// <param name="value">The new value.</param>
        /// <param name="propertyName">The name of the property.</param>
        /// <typeparam name="T">The property type.</typeparam>
        /// <returns><c>true</c> if the value changed; otherwise, <c>false</c>.</returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName]string propertyName = null)
        {
            // The static Equals handles null on either side. An equal value raises no event and
            // returns false.
            if (Equals(storage, value))
                return false;

            //If the values are different, lets assign them and raise the on changed event so the property can be evaluated again
            storage = value;
            // Routed through OnPropertyChanged, so exceptions thrown by subscribers are caught and
            // written to the console. RaisePropertyChanged instead lets them propagate.
            OnPropertyChanged(propertyName: propertyName);
            return true;
        }

        protected virtual void OnPropertyChanged<TValue>(Expression<Func<TValue>> selector)
        {
            // Copying the handler to a local means a subscriber removed between the null check and
            // the call cannot cause a null invocation.
            var changed = PropertyChanged;
            if (changed == null) return;
            // A selector that is not a member access yields a null name, which binding consumers
            // treat as "all properties changed".
            var body = selector.Body as MemberExpression;

            var name = body?.Member.Name;
            changed(this, new PropertyChangedEventArgs(name));
        }

        protected virtual void OnPropertyChanged([CallerMemberName]string propertyName = null)
        {
            var handler = PropertyChanged;

            if (handler == null)
                return;

            try
            {
                handler.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
            catch (Exception exc)
            {
                Console.WriteLine(exc);
            }
        }
    }
}
