/*
 * Scales this object between two sizes from the value given to Tick, and shows its Text only while
 * the game state is Normal.
 */
using UnityEngine;
using UnityEngine.UI;
using RE2Utility;

public class Scaler : MonoBehaviour
{
    [Tooltip("Text component size will interpolate between this size and min size")]
    public float maxScale;
    [Tooltip("Text component size will interpolate between max size and this size")]
    public float minScale;
	Text _text;

    Text text {
        get
        {
            if( !_text ) { _text = GetComponent<Text>(); }
            return _text;
        }
    }

    float Scale( float val ) {
        // Mathf.Lerp clamps val to 0..1: with min 1 and max 2, val 0.5 gives 1.5.
        return Mathf.Lerp( minScale, maxScale, val );
    }

    void Update()
    {
        if(!text) { Debug.LogError( "Scaler ["+name+"] failed. no text found." ); return; }
        // Without an arena, visibility is left as it was.
        if( ArenaController.Instance )
        {        
            if( GUICTRL.Instance.game.State == GUIGame.GameStates.Normal )
                text.enabled = true;
            else text.enabled = false;
        }
    }

    public void Tick( float val )
    {
       // Scales the whole transform, children included.
       transform.localScale = Vector3.one * Scale( val );
    }
}
