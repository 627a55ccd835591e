using System;
using System.Linq.Expressions;

namespace RENRILIO.Model.Shared
{
    /// <summary>
    /// Helpers for the change-tracking extensions.
    /// </summary>
    public static class ModelSupport
    {
        /// <summary>
        /// Returns the name of the property in a lambda such as e => e.Name. A value-type property
        /// arrives wrapped in a Convert node, which is taken off first.
        /// </summary>
        public static string GetPropertyName<T, TProperty>(Expression<Func<T, TProperty>> expression)
        {
            Expression body = expression.Body;
            if (body.NodeType == ExpressionType.Convert)
            {
                body = ((UnaryExpression)body).Operand;
            }

            return ((MemberExpression)body).Member.Name;
        }
    }
}
