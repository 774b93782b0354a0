/*
 * Multicast delegate lists for zero to three arguments. Each list is kept as a linked list for
 * call order plus a dictionary from each delegate to its node. Add ignores a delegate already
 * present, so each one runs at most once per Call. Remove finds the node through the dictionary
 * instead of scanning the list, and Call walks first to last in order of addition.
 */
using System;
using System.Collections.Generic;

namespace TMPro {
	public class FastAction
	{
		private LinkedList<Action> delegates = new LinkedList<Action> ();

		/// <summary>
		/// The lookup must hold exactly the delegates in the list; Add and Remove update both
		/// together.
		/// </summary>
		private Dictionary<Action, LinkedListNode<Action>> lookup = new Dictionary<Action, LinkedListNode<Action>> ();

		public void Add (Action rhs)
		{
			// Delegates compare equal by target and method, so adding the same method of the same
			// object again does nothing.
			if (lookup.ContainsKey (rhs))
				return;

			// AddLast returns the new node, which is stored so Remove can unlink it without
			// searching.
			lookup [rhs] = delegates.AddLast (rhs);
		}

		public void Remove (Action rhs)
		{
			LinkedListNode<Action> node;

			// Removing a delegate that was never added does nothing.
			if (lookup.TryGetValue (rhs, out node)) {
				lookup.Remove (rhs);
				delegates.Remove (node);
			}
		}

		public void Call ()
		{
			// Delegates added during the walk go to the tail, so this same Call still reaches
			// them.
			for (var current = delegates.First; current != null; current = current.Next)
				current.Value ();
		}
	}

	/// <summary>
	/// Same scheme as FastAction, passing one argument to each delegate.
	/// </summary>
	public class FastAction<A>
	{
		private LinkedList<Action<A>> delegates = new LinkedList<Action<A>> ();

		private Dictionary<Action<A>, LinkedListNode<Action<A>>> lookup = new Dictionary<Action<A>, LinkedListNode<Action<A>>> ();

		public void Add (Action<A> rhs)
		{
			if (lookup.ContainsKey (rhs))
				return;

			lookup [rhs] = delegates.AddLast (rhs);
		}

		public void Remove (Action<A> rhs)
		{
			LinkedListNode<Action<A>> node;

			if (lookup.TryGetValue (rhs, out node)) {
				lookup.Remove (rhs);
				delegates.Remove (node);
			}
		}

		public void Call (A a)
		{
			for (var current = delegates.First; current != null; current = current.Next)
				current.Value (a);
		}
	}

	/// <summary>
	/// Same scheme, with two arguments.
	/// </summary>
	public class FastAction<A, B>
	{
		private LinkedList<Action<A, B>> delegates = new LinkedList<Action<A, B>> ();

		private Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> lookup = new Dictionary<Action<A, B>, LinkedListNode<Action<A, B>>> ();

		public void Add (Action<A, B> rhs)
		{
			if (lookup.ContainsKey (rhs))
				return;

			lookup [rhs] = delegates.AddLast (rhs);
		}

		public void Remove (Action<A, B> rhs)
		{
			LinkedListNode<Action<A, B>> node;

			if (lookup.TryGetValue (rhs, out node)) {
				lookup.Remove (rhs);
				delegates.Remove (node);
			}
		}

		public void Call (A a, B b)
		{
			for (var current = delegates.First; current != null; current = current.Next)
				current.Value (a, b);
		}
	}

	/// <summary>
	/// Same scheme, with three arguments.
	/// </summary>
	public class FastAction<A, B, C>
	{
		private LinkedList<Action<A, B, C>> delegates = new LinkedList<Action<A, B, C>> ();

		private Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> lookup = new Dictionary<Action<A, B, C>, LinkedListNode<Action<A, B, C>>> ();

		public void Add (Action<A, B, C> rhs)
		{
			if (lookup.ContainsKey (rhs))
				return;

			lookup [rhs] = delegates.AddLast (rhs);
		}

		public void Remove (Action<A, B, C> rhs)
		{
			LinkedListNode<Action<A, B, C>> node;

			if (lookup.TryGetValue (rhs, out node)) {
				lookup.Remove (rhs);
				delegates.Remove (node);
			}
		}

		public void Call (A a, B b, C c)
		{
			for (var current = delegates.First; current != null; current = current.Next)
				current.Value (a, b, c);
		}
	}
}
