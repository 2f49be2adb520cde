/*
 * Contract for objects exposing a read-only string ID.
 */
using UnityEngine;

public interface IScriptableObjectWithID
{
    string ID { get; }
}
