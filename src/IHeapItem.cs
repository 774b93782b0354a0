using System;

/// <summary>
/// An item that knows its place in a Heap; CompareTo is positive when it should come first.
/// </summary>
public interface IHeapItem<T> : IComparable<T>
{
    int HeapIndex { get; set; }
}
