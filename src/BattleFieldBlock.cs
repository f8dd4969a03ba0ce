/*
 * Shows or hides a grid overlay on a world block. It swaps the renderer's shared material and the
 * mesh filter's shared mesh to one of three preset pairs, chosen by the highlight kind.
 */
using UnityEngine;

public class BattleFieldBlock : WorldBlock
{
    public enum Type
    {
        None,
        Move,
        Attack,
        Cast
    }

    public Renderer gridRenderer;
    public MeshFilter gridMeshFilter;

    public Material moveGridMaterial;
    public Material attackGridMaterial;
    public Material castGridMaterial;

    public Mesh moveMesh;
    public Mesh castMesh;
    public Mesh attackMesh;

    public void SetType(Type type)
    {
        switch (type)
        {
            // None only disables the renderer and keeps the last material and mesh assigned. Each
            // visible case sets both assets again, so nothing stale shows when the block is
            // re-enabled.
            case Type.None:
                gridRenderer.enabled = false;
                break;
            case Type.Attack:
                {
                    gridRenderer.enabled = true;
                    // Assigning sharedMaterial points the renderer at the asset itself rather than
                    // at a per-renderer copy, so every block in the same state shares one
                    // material.
                    gridRenderer.sharedMaterial = attackGridMaterial;
                    gridMeshFilter.sharedMesh = attackMesh;
                }
                break;
            case Type.Move:
                {
                    gridRenderer.enabled = true;
                    gridRenderer.sharedMaterial = moveGridMaterial;
                    gridMeshFilter.sharedMesh = moveMesh;
                }
                break;
            case Type.Cast:
                {
                    gridRenderer.enabled = true;
                    gridRenderer.sharedMaterial = castGridMaterial;
                    gridMeshFilter.sharedMesh = castMesh;
                }
                break;
        }
    }
}
