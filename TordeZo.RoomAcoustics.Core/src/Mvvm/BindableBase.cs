using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace TordeZo.RoomAcoustics.Core.Mvvm
{
    /// <summary>
    /// Basic Implementation of the WPF MVVM Pattern using <see cref="INotifyPropertyChanged"/>.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Updates a given field happening on changes and restricts update, to actual changes. 
        /// This method uses a generic type, so that a lot of casting work can be saved.
        /// </summary>
        /// <typeparam name="T">Generic type of the field and the corresponding new value.</typeparam>
        /// <param name="storage">The field to set.</param>
        /// <param name="value">The new value for the given field.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <returns><c>true</c> if the value has changed; otherwise, <c>false</c>.</returns>
        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            // Static object.Equals handles null on either side; boxed doubles compare NaN equal to
            // NaN, so writing NaN over NaN raises nothing.
            if (Equals(storage, value))
            {
                return false;
            }

            // The field is written before the event so handlers read the new value.
            storage = value;
            this.OnPropertyChanged(propertyName);
            return true;
        }

        /// <summary>
        /// Raises the PropertyChanged event.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void OnPropertyChanged(string propertyName)
        {
            // A local copy, so a handler removed on another thread between the check and the call
            // cannot cause a null invocation.
            PropertyChangedEventHandler propertyChanged = PropertyChanged;
            if (propertyChanged != null)
            {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Raises the property changed event.
        /// </summary>
        /// <typeparam name="T">The type of the property.</typeparam>
        /// <param name="expression">The expression to extract the property name.</param>
        protected void OnPropertyChanged<T>(Expression<Func<T>> expression)
        {
            var propertyName = PropertySupport.ExtractPropertyName(expression);
            this.OnPropertyChanged(propertyName);
        }
    }
}
