// Stands in for the maker's PiSoLib library: a queue that keeps only its newest items.
using System.Collections.Generic;
using System.Linq;

namespace PiSoLib.Data {
    public class FixedSizedQueue<T> {
        private Queue<T> queue = new Queue<T>();
        private int size;

        public FixedSizedQueue(int size) {
            this.size = size;
        }

        /// <summary>
        /// Adds item and drops the oldest ones beyond size.
        /// </summary>
        public void Enqueue(T item) {
            queue.Enqueue(item);
            while (queue.Count > size) {
                queue.Dequeue();
            }
        }

        public int Count {
            get { return queue.Count; }
        }

        public T PeekFirst {
            get { return queue.Peek(); }
        }

        public T PeekLast {
            get { return queue.Last(); }
        }
    }
}
