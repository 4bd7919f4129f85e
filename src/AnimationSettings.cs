/*
 * At Start, applies a layer and blend mode from the inspector list to each named state of the
 * Animation component on this object.
 */
using UnityEngine;

[AddComponentMenu("Mesh/Animation Settings")]
class AnimationSettings : MonoBehaviour
{
    [System.Serializable]
    private class AnimationSetting
    {
        [SerializeField] public string animationName = string.Empty;

        [SerializeField] public int layer = 0;

        [SerializeField] public AnimationBlendMode blendMode = AnimationBlendMode.Blend;
    }

    [SerializeField]
    	private AnimationSetting[] settings;
    	private Animation anim;
    	
    	void Start()
    	{
    		anim = GetComponent<Animation>();
    		foreach(AnimationSetting setting in settings)
    		{
    			// The Animation indexer gives null for an unknown clip name, so misspelled or
    			// missing names are skipped rather than failing.
    			if(anim[setting.animationName])
    			{
    				anim[setting.animationName].layer = setting.layer;
    				anim[setting.animationName].blendMode = setting.blendMode;
    			}
    		}
    	}
}
