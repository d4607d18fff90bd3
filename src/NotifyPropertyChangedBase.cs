/*
 * Gives derived classes INotifyPropertyChanged support where property names come from lambdas such
 * as () => Name instead of strings. OnPropertyChanged turns the expression into a name through
 * GetPropertyName and raises the event through the virtual OnPropertyChanged(args), where
 * subclasses can intercept it. AddDependency hooks the same event so that one property's
 * notification sets off another's.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using LanviVex.Utils;

namespace LanviVex
{
	public class NotifyPropertyChangedBase : INotifyPropertyChanged
	{
		public event PropertyChangedEventHandler PropertyChanged;

		/// <summary>
		/// Each call adds a handler that is never removed, and it reacts to every raise of the
		/// event. When the source's name is raised, the target's name is raised to all handlers, so
		/// dependencies chain from A to B to C. That re-raise goes straight to the event and
		/// bypasses OnPropertyChanged(args).
		/// </summary>
		protected void AddDependency<R, T>(Expression<Func<R>> source, Expression<Func<T>> target)
		{
			PropertyChanged+= (s, args) => {
				if (args.PropertyName == GetPropertyName(source))
				{
					PropertyChanged(this, new PropertyChangedEventArgs(GetPropertyName(target)));
				}
			};
		}

		protected void OnPropertyChanged<R>(Expression<Func<R>> property)
		{
			// Some special magic to determine the property name
			string propertyName = GetPropertyName( property );
			PropertyChangedEventArgs args = new PropertyChangedEventArgs( propertyName );

			// Call the method that fires notifications
			OnPropertyChanged( args );
		}

		protected virtual void OnPropertyChanged(PropertyChangedEventArgs args)
		{
			// The event field is null when nothing has subscribed.
			if (PropertyChanged != null)
			{
				PropertyChanged(this, args);
			}
		}

		/// <summary>
		/// Examines a lambda expression of the form: () => SomeProperty to extract the property name.
		/// </summary>
		public static string GetPropertyName<TProperty>(Expression<Func<TProperty>> expression)
		{
			// check the expression type and try to cast it to a MemberExpression.
			MemberExpression expr = expression.Body as MemberExpression;
			// A value-type property returned as object, e.g. () => Count, arrives as a Convert
			// UnaryExpression wrapping the member access. Any other body, such as () => a + b,
			// throws.
			if ( expr == null )
			{
				// if cast fails this may be a unary expression, in which the member info is in operand
				var unaryExpr = expression.Body as UnaryExpression;
				if ( unaryExpr != null )
				{
					expr = unaryExpr.Operand as MemberExpression;
					if ( expr == null )
					{
						throw new NotImplementedException();
					}
				}
				else
				{
					throw new NotImplementedException();
				}
			}
			return expr.Member.Name;
		}

		/// <summary>
		/// Examines a lambda expression of the form: () => SomeProperty to extract the property name.
		/// </summary>
		public static string GetPropertyName<T, TProperty>(Expression<Func<T, TProperty>> expression)
		{
			// check the expression type and try to cast it to a MemberExpression.
			MemberExpression expr = expression.Body as MemberExpression;
			// Same unwrapping as the overload above, for lambdas that take the instance, e.g. x =>
			// x.Name yields "Name".
			if (expr == null)
			{
				// if cast fails this may be a unary expression, in which the member info is in operand
				var unaryExpr = expression.Body as UnaryExpression;
				if (unaryExpr != null)
				{
					expr = unaryExpr.Operand as MemberExpression;
					if (expr == null)
					{
						throw new NotImplementedException();
					}
				}
				else
				{
					throw new NotImplementedException();
				}
			}
			return expr.Member.Name;
		}
	}
}
