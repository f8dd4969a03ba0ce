using UnityEngine;

public class PlaneNineEditor : MeshEditor
{
}
