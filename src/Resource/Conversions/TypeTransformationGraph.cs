using System;
using System.Collections.Generic;

namespace LanviVex.Resource.Conversions
{
    /// <summary>
    /// Convert an object to another type through the shortest chain of
    /// the transformations it holds, each used forwards or, where it can, backwards.
    /// </summary>
    public class TypeTransformationGraph
    {
        private readonly List<TypeTransformation> _Transformations = new List<TypeTransformation>();

        /// <summary>
        /// Add a transformation to the graph.
        /// </summary>
        public void Add(TypeTransformation transformation)
        {
            _Transformations.Add(transformation);
        }

        /// <summary>
        /// Convert <paramref name="obj"/> to <typeparamref name="T"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">If no chain leads to <typeparamref name="T"/>.</exception>
        public T Transform<T>(object obj)
        {
            return (T)Transform(obj, typeof(T));
        }

        /// <summary>
        /// Convert <paramref name="obj"/> to <paramref name="to"/>.
        /// </summary>
        /// <exception cref="InvalidOperationException">If no chain leads to <paramref name="to"/>.</exception>
        public object Transform(object obj, Type to)
        {
            // Breadth first: the first time a type is reached, it is by the shortest chain.
            Dictionary<Type, Func<object, object>> chains = new Dictionary<Type, Func<object, object>>();
            Queue<Type> queue = new Queue<Type>();
            chains.Add(obj.GetType(), o => o);
            queue.Enqueue(obj.GetType());

            while (queue.Count > 0)
            {
                Type current = queue.Dequeue();
                Func<object, object> chain = chains[current];
                if (to.IsAssignableFrom(current))
                {
                    return chain(obj);
                }

                foreach (TypeTransformation transformation in _Transformations)
                {
                    TypeTransformation step = transformation;
                    if (step.From.IsAssignableFrom(current) && !chains.ContainsKey(step.To))
                    {
                        chains.Add(step.To, o => step.Transform(chain(o)));
                        queue.Enqueue(step.To);
                    }
                    if (step.CanInvertTransform && step.To.IsAssignableFrom(current) && !chains.ContainsKey(step.From))
                    {
                        chains.Add(step.From, o => step.InvertTransform(chain(o)));
                        queue.Enqueue(step.From);
                    }
                }
            }

            throw new InvalidOperationException(string.Format("No transformation from {0} to {1}.", obj.GetType(), to));
        }
    }
}
