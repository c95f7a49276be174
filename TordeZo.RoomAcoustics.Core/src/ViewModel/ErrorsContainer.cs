using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;

namespace TordeZo.RoomAcoustics.Core.ViewModel
{
    /// <summary>
    /// Container to hold the errors of validation processes.
    /// </summary>
    /// <typeparam name="T">The error type.</typeparam>
    public class ErrorsContainer<T>
    {
        /// <summary>
        /// A key stays in validationResults only while its list is non-empty, which is what
        /// HasErrors relies on.
        /// </summary>
        private readonly Action<string> _raiseErrorsChanged;
        protected readonly Dictionary<string, List<T>> validationResults;
        private static readonly T[] NoErrors = new T[0];

        /// <summary>
        /// Initializes a new instance of the <see cref="ErrorsContainer{T}" /> class.
        /// </summary>
        /// <param name="i">Action to invoke if this container has changed.</param>
        /// <exception cref="System.ArgumentNullException">raiseErrorsChanged</exception>
        public ErrorsContainer(Action<string> i)
        {
            if (i == null)
                throw new ArgumentNullException("raiseErrorsChanged");

            _raiseErrorsChanged = i;
            validationResults = new Dictionary<string, List<T>>();
        }

        /// <summary>
        /// Gets a value indicating whether this instance has validation errors.
        /// </summary>
        /// <value>
        /// <c>true</c> if this instance has validation errors; otherwise, <c>false</c>.
        /// </value>
        public bool HasErrors => validationResults.Count != 0;

        /// <summary>
        /// Returns the validation errors for the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <returns>The validation errors for the property.</returns>
        public IEnumerable<T> GetErrors(string propertyName)
        {
            // Null and the empty string read the same entry.
            string name = propertyName ?? string.Empty;
            if (validationResults.TryGetValue(name, out List<T> errors))
            {
                // The stored list itself is returned, not a copy.
                return errors;
            }

            // One shared empty array serves every property without errors.
            return NoErrors;
        }

        /// <summary>
        /// Clears the errors from the specified property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="propertyExpression">The lambda expression.</param>
        public void ClearErrors<TProperty>(Expression<Func<TProperty>> propertyExpression)
        {
            string propertyName = Mvvm.PropertySupport.ExtractPropertyName(propertyExpression);
            ClearErrors(propertyName);
        }

        /// <summary>
        /// Clears the errors from the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        public void ClearErrors(string propertyName)
        {
            // Ends up removing the key, raising the event only if the property had errors.
            SetErrors(propertyName, new List<T>());
        }

        /// <summary>
        /// Sets the errors from the specified property.
        /// </summary>
        /// <typeparam name="TProperty">The type of the property.</typeparam>
        /// <param name="propertyExpression">The lambda expression.</param>
        /// <param name="newValidationResults">The errors.</param>
        public void SetErrors<TProperty>(Expression<Func<TProperty>> propertyExpression, IEnumerable<T> newValidationResults)
        {
            string propertyName = Mvvm.PropertySupport.ExtractPropertyName(propertyExpression);
            SetErrors(propertyName, newValidationResults);
        }

        /// <summary>
        /// Sets the errors from the specified property.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="newValidationResults">The errors.</param>
        public void SetErrors(string propertyName, IEnumerable<T> newValidationResults)
        {
            string name = propertyName ?? string.Empty;

            // The event fires only on a change of state: the property had errors, or now gets
            // some. Clearing a property without errors raises nothing.
            bool hasRemovedAValidationRule = validationResults.ContainsKey(name);
            // The errors are enumerated here and again by the List constructor, so a lazy sequence
            // runs twice.
            bool hasNewValidationsResults = newValidationResults != null && newValidationResults.Count() > 0;

            if (hasRemovedAValidationRule || hasNewValidationsResults)
            {
                if (hasNewValidationsResults)
                {
                    // Copied, so later changes to the caller's collection do not reach the
                    // container. Replacing errors raises the event even if the new list matches
                    // the old.
                    validationResults[name] = new List<T>(newValidationResults);
                    _raiseErrorsChanged(name);
                }
                else
                {
                    validationResults.Remove(name);
                    _raiseErrorsChanged(name);
                }
            }
        }
    }
}
