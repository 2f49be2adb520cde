/*
 * Contract for objects with a readable and writable integer weight.
 */
using UnityEngine;

public interface IWeighted
{
    int Weight { get; set; }
}
