/*
 * A MovableObject subtype that adds nothing to its base class.
 */
using UnityEngine;

public class MovableBox : MovableObject {
}
