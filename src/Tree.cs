/*
 * Swaps between a cheap particle billboard and the full tree mesh: the mesh shows only while a
 * Player-tagged collider is inside this tree's trigger.
 */
using UnityEngine;

public class Tree : MonoBehaviour
{
    [SerializeField]
    private MeshRenderer tree_renderer;
    [SerializeField]
    private ParticleSystem billboarded_tree;

    void Start()
    {
        // Scales the billboard to the tree's x scale so both views match in size.
        billboarded_tree.startSize *= transform.localScale.x;
    }

    public void OnTriggerEnter(Collider collider)
    {
        if(collider.tag.Equals("Player"))
        {
            billboarded_tree.Stop();
            tree_renderer.enabled = true;
        }
    }

    public void OnTriggerExit(Collider collider)
    {
        if(collider.tag.Equals("Player"))
        {
            billboarded_tree.Play();
            tree_renderer.enabled = false;
        }
    }
}
