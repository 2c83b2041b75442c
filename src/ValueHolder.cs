/*
 * Each frame while active, writes the inspector clip value and alpha to two material slots filled
 * by SetMat; an empty slot is skipped.
 */
using UnityEngine;

public class ValueHolder : MonoBehaviour
{
	public bool active = true;
    private Material[] mats;
    
    [Range(0,1)]
    public float clipValue0;
    [Range(0,1)]
    public float clipValue1;
    
    [Range(0,1)]
    public float clipAlpha0;
    [Range(0,1)]
    public float clipAlpha1;
    // Use this for initialization
    void Start()
    {
    

    }

    private void Awake()
    {
	    // Created in Awake, which runs before any Start, so SetMat calls made from Start find it.
	    mats = new Material[2];
    }

    // Update is called once per frame
    void Update()
	{
		if (!active) return;
        if(mats[0]) mats[0].SetFloat("_Clip",clipValue0);
		if (mats[0]) mats[0].SetFloat("_ClipAlpha", clipAlpha0);
		
		if(mats[1]) mats[1].SetFloat("_Clip",clipValue1);
		if (mats[1]) mats[1].SetFloat("_ClipAlpha", clipAlpha1);
    }

    /// <summary>
    /// id must be 0 or 1, since the array has two slots.
    /// </summary>
    public void SetMat(Material mat,int id)
    {
        mats[id] = mat;
    }
}
