using System;
using System.Windows.Input;

namespace DocSort
{
    /// <summary>
    /// Wraps a parameterless action as a WPF command; the command parameter is ignored by both
    /// Execute and CanExecute.
    /// </summary>
    public class DelegateCommand : ICommand
    {
        private readonly Action _command;
        private readonly Func<bool> _canExecute;

        /// <summary>
        /// Создает команду.
        /// </summary>
        /// <param name="command">Выполняемая команда.</param>
        /// <param name="canExecute">Проверка, доступно ли выполнение команды.</param>
        public DelegateCommand(Action command, Func<bool> canExecute = null)
        {
            // A command without an action cannot be created, so Execute never has to check for
            // null.
            if(command == null)
                throw new ArgumentNullException("command");
            _canExecute = canExecute;
            _command = command;
        }

        /// <summary>
        /// Выполняет команду.
        /// </summary>
        /// <param name="parameter"></param>
        public void Execute(object parameter)
        {
            _command();
        }

        /// <summary>
        /// Проверяет, доступно ли выполнение команды.
        /// </summary>
        /// <param name="parameter"></param>
        /// <returns></returns>
        public bool CanExecute(object parameter)
        {
            // Without a check the command is always enabled.
            return _canExecute == null || _canExecute();
        }

        /// <summary>
        /// Метод, обновляющий доступность выполнения команды.
        /// </summary>
        public void RaiseCanExecuteChanged()
        {
            // WPF does not re-query this command by itself; callers must raise this after changing
            // state the check depends on.
            if(CanExecuteChanged != null)
                CanExecuteChanged(this, EventArgs.Empty);
        }

        public event EventHandler CanExecuteChanged;
    }
}
