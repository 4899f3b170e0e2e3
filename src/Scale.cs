/*
 * Eases the object's localScale toward Dest on each physics step through the scale_function
 * delegate, which Start points at scale_Dest. Setting Dest animates, while Forced jumps straight
 * there.
 */
using UnityEngine;

public class Scale : MonoBehaviour {
    public delegate void onScale();
    public onScale scale_dest;

    public onScale scale_function;

	private Vector3 dest;
	public Vector3 Dest {
		get {
			return dest;
		}
		set {
			dest = value;
		}
	}
	// Use this for initialization
	void Start () {
        scale_dest = scale_Dest;
        scale_function = scale_dest;
    }

	/// <summary>
	/// Sets both target and scale, so the next scale_Dest step finds no gap and leaves it
	/// unchanged.
	/// </summary>
	public void Forced(Vector3 dest) {
		this.dest = dest;
		transform.localScale = dest;
	}

	// Update is called once per frame
	void FixedUpdate () {
        if (scale_function != null) {
            scale_function();
        }

        
	}

    void scale_Dest() {
		Vector3 scale = transform.localScale;
		// Same easing as Basic.move_Dest: each step closes deltatime*10 of the gap, snapping once
		// that fraction reaches 1.
		float deltatime = Time.deltaTime * 10f;
		float x = Mathf.Abs (dest.x - scale.x);
		float y = Mathf.Abs (dest.y - scale.y);

		if (Mathf.Abs(deltatime * x) >= Mathf.Abs(dest.x - scale.x)) {
			scale.x = dest.x;
		}
		else{
			if (scale.x < dest.x)
				scale.x = scale.x + deltatime * x;
			else
				scale.x = scale.x - deltatime * x;
		}
		if (Mathf.Abs(deltatime * y) >= Mathf.Abs (dest.y - scale.y)) {
			scale.y = dest.y;
		} else {
			if (scale.y < dest.y)
				scale.y = scale.y + deltatime * y;
			else
				scale.y = scale.y - deltatime * y;
		}
		transform.localScale = scale;
    }
}
