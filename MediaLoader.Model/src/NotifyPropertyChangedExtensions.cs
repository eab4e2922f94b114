/*
 * Extension methods that read a property name from a lambda such as () => Title. They either build
 * a NotifyPropertyChangedHelper or call the given handler with self as the sender.
 */
using System.ComponentModel;
using System.Linq.Expressions;
using System;

namespace MediaLoader.Model
{
    public static class NotifyPropertyChangedExtensions
    {
        public static NotifyPropertyChangedHelper CreatePropertyChangedHelper<T>(this INotifyPropertyChanged self, PropertyChangedEventHandler handler, Expression<Func<T>> expression)
        {
            // The lambda body must be a plain member access. Any other shape makes this null.
            var memberExpression = expression.Body as MemberExpression;
            string propertyName = memberExpression.Member.Name;
            return new NotifyPropertyChangedHelper(self, handler, propertyName);
        }

        public static void RaisePropertyChanged<T>(this INotifyPropertyChanged self, PropertyChangedEventHandler handler, Expression<Func<T>> expression)
        {
            // A null handler means there are no subscribers, so nothing is raised.
            if (handler != null)
            {
                var memberExpression = expression.Body as MemberExpression;
                var args = new PropertyChangedEventArgs(memberExpression.Member.Name);
                handler(self, args);
            }
        }        
    }
}
