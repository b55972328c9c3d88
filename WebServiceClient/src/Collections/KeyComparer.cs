using System;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;

namespace WebServiceClient.Collections {
	/// <summary>
	/// Wraps a generic comparer so it can also serve where the non-generic IComparer is expected;
	/// the object overload casts both arguments to T.
	/// </summary>
	[Serializable, ComVisible(false)]
	public class KeyComparer<T> : IComparer<T>, IComparer {
		protected readonly IComparer<T> _comparer;
		
		public KeyComparer() {
			_comparer = Comparer<T>.Default;
		}
		
		public KeyComparer(IComparer<T> comparer) {
			_comparer = comparer;
		}
		
		public KeyComparer(Comparison<T> comparison) {
			_comparer = new KeyComparison<T>(comparison);
		}
		
		/// <summary>
		/// Deserialization does not restore the wrapped comparer, so a deserialized instance always
		/// falls back to the default comparer for T.
		/// </summary>
		protected KeyComparer(SerializationInfo info, StreamingContext context) {
			_comparer = Comparer<T>.Default;
		}

		public IComparer<T> IComparer {
			get {
				return _comparer;
			}
		}
		
		public virtual int Compare(T x, T y) {
			return _comparer.Compare(x, y);
		}
		
		public virtual int Compare(object x, object y) {
			return _comparer.Compare((T)x, (T)y);
		}
		
		public override bool Equals(object obj) {
			// Two wrappers are equal only when their inner comparers are equal, so wrapping the
			// same comparer twice yields equal instances.
			return obj is KeyComparer<T> && _comparer.Equals((obj as KeyComparer<T>)._comparer);
		}
		
		public override int GetHashCode() {
			return _comparer.GetHashCode();
		}

		[Serializable, ComVisible(false)]
		public class KeyComparison<T2> : IComparer<T2>, IComparer {
			protected readonly Comparison<T2> _comparison;
			
			public KeyComparison(Comparison<T2> comparison) {
				_comparison = comparison;
			}

			public Comparison<T2> Comparison {
				get {
					return _comparison;
				}
			}
			
			public int Compare(T2 x, T2 y) {
				return _comparison.Invoke(x, y);
			}
			
			public virtual int Compare(object x, object y) {
				return _comparison.Invoke((T2)x, (T2)y);
			}
			
			public override bool Equals(object obj) {
				return obj is KeyComparison<T2> && _comparison.Equals((obj as KeyComparison<T2>)._comparison);
			}
			
			public override int GetHashCode() {
				return _comparison.GetHashCode();
			}
		}
	}
}
