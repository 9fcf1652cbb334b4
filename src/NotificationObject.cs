using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace DocSort
{
    /// <summary>
    /// Объект, оповещающий об изменениях своих свойств.
    /// Этот класс предоставляет механизм для своих наследников,
    /// позволяющий сообщить об изменении свойств её наследника всем подписчикам на событие PropertyChanged.
    /// </summary>
    public class NotificationObject : INotifyPropertyChanged
    {
        /// <summary>
        /// Устанавливает значение свойства и оповещает об изменении.
        /// </summary>
        /// <param name="storage">Хранилище простого свойства.</param>
        /// <param name="value">Значение, которое требуется установить.</param>
        /// <param name="action">Выражение, указывающее на изменяемое свойство.</param>
        /// <returns>True, если значение свойства было изменено, иначе - False.</returns>
        /// <remarks>
        /// Значение свойства изменится если новое значение не будет равно (Equals) 
        /// текущему значению свойства.
        /// В случае, если значение свойства было изменено,
        /// произойдёт событие PropertyChanged с указанием этого свойства в качестве Expression.
        /// Значение параметра action лучше вычислять с помощью лямбда-выражений.
        /// </remarks>
        protected bool SetProperty<T>(ref T storage, T value, Expression<Func<T>> action)
        {
            // Uses the static object.Equals, so two nulls count as equal and no event is raised.
            if(Equals(storage, value))
                return false;

            // The field is written before the event so handlers that read the property see the new
            // value.
            storage = value;

            RaisePropertyChanged(action);

            // Returns false when the value was equal, which callers can use to skip follow-up
            // work.
            return true;
        }
        /// <summary>
        /// Выбрасывает событие PropertyChanged для указанного свойства.
        /// </summary>
        /// <param name="propertyName">Имя свойства.</param>
        private void RaisePropertyChanged(string propertyName)
        {
            // Copying the handler first means a handler removed on another thread between the
            // check and the call does not leave a null delegate.
            var eh = PropertyChanged;

            if(eh != null)
                eh(this, new PropertyChangedEventArgs(propertyName));
        }
        /// <summary>
        /// Выбрасывает событие PropertyChanged для указанного свойства.
        /// </summary>
        /// <param name="action">
        /// Выражение в виде = () => Value, где Value - свойство, об изменении которого нужно оповестить.
        /// </param>
        protected void RaisePropertyChanged<T>(Expression<Func<T>> action)
        {
            var propertyName = GetPropertyName(action);
            RaisePropertyChanged(propertyName);
        }
        #region Внутренние методы

        private static string GetPropertyName<T>(Expression<Func<T>> action)
        {
            // The body must be a plain member access such as () => Name; any other lambda makes
            // this cast throw InvalidCastException.
            return ((MemberExpression)action.Body).Member.Name;
        }
        #endregion
        #region Члены INotifyPropertyChanged

        public event PropertyChangedEventHandler PropertyChanged;
        #endregion
    }
}
