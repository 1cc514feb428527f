/*
 * Delivers messages to handlers by the exact compile-time message type: Subscribe stores each
 * handler in a list under typeof(T), and Publish calls that list's handlers in the order they were
 * subscribed.
 */
using System;
using System.Collections.Generic;

namespace Dravevio.Tools.Common.Messaging
{
  public class Messager
  {
    public static Messager Instance { get; } = new Messager();

    private readonly Dictionary<Type, List<Delegate>> handlers = new Dictionary<Type, List<Delegate>>();

    public void Subscribe<T>(Action<T> handler)
    {
      if (!handlers.TryGetValue(typeof(T), out var list))
      {
        list = new List<Delegate>();
        handlers[typeof(T)] = list;
      }

      list.Add(handler);
    }

    public void Publish<T>(T message)
    {
      if (handlers.TryGetValue(typeof(T), out var list))
      {
        // Each list holds only handlers added through Subscribe with the same T, so this cast
        // holds; a handler subscribed for a base type is not reached.
        foreach (Action<T> handler in list)
        {
          handler(message);
        }
      }
    }
  }
}
