/*
 * Moves a sprite on each physics step by calling whatever method is stored in move_function, so
 * other code picks a motion by assigning one of the move_ methods. The fade variants drift the
 * object vertically while changing the SpriteRenderer alpha, move_Dest eases toward a target given
 * through Move, and move_UpDown bobs using the speed and timer fields. init must run first so the
 * delegate is a no-op and speed is nonzero.
 */
using UnityEngine;

public class Basic : MonoBehaviour {
    public delegate void onMove();
    /// <summary>
    /// Null is allowed and skipped in FixedUpdate; assigning this starts or stops a motion.
    /// </summary>
    public onMove move_function;

    /// <summary>
    /// Target for move_Dest and move_Dest_Fadein, set only by Move; it stays the zero vector until
    /// Move is called.
    /// </summary>
    private Vector3 dest;
    private Vector3 speed;
    private float delta_time;
    public void init() {
        move_function = move_None;
        // move_UpDown multiplies its step by speed.y, so without this it would not move.
        speed.y = 1;
        speed.x = 1;

    }
    // Use this for initialization
    void Start() {
    }

    void FixedUpdate() {
        if (move_function != null) {
            move_function();
        }
    }

    public void move_Down() {
        Vector3 localPosition = transform.localPosition;
        localPosition.y -= 0.1f;
        transform.localPosition = localPosition;
    }

    /// <summary>
    /// Stops once alpha reaches zero, so the object also stops sinking; from alpha 1 it takes 50
    /// steps.
    /// </summary>
    public void move_Down_Fadeout() {
        if (GetComponent<SpriteRenderer>().color.a <= 0) {
            return;
        }
        Vector3 localPosition = transform.localPosition;
        localPosition.y -= 0.1f;
        transform.localPosition = localPosition;

        Color color = GetComponent<SpriteRenderer>().color;
        color.a -= 0.02f;
        GetComponent<SpriteRenderer>().color = color;
    }
    /// <summary>
    /// Fades at half the rate of move_Down_Fadeout, 100 steps from alpha 1.
    /// </summary>
    public void move_Down_Fadeout2() {
        if (GetComponent<SpriteRenderer>().color.a <= 0) {
            return;
        }
        Vector3 localPosition = transform.localPosition;
        localPosition.y -= 0.1f;
        transform.localPosition = localPosition;

        Color color = GetComponent<SpriteRenderer>().color;
        color.a -= 0.01f;
        GetComponent<SpriteRenderer>().color = color;
    }
    public void move_Up_Fadeout() {
        if (GetComponent<SpriteRenderer>().color.a <= 0) {
            return;
        }
        Vector3 localPosition = transform.localPosition;
        localPosition.y += 0.01f;
        transform.localPosition = localPosition;

        Color color = GetComponent<SpriteRenderer>().color;
        color.a -= 0.01f;
        GetComponent<SpriteRenderer>().color = color;
    }

    public void move_None() { }

    /// <summary>
    /// Each step covers deltatime*10 of the remaining gap per axis, so motion slows near dest; with
    /// a 0.02 s step that is 20% per call, so a gap of 5 becomes 4, then 3.2.
    /// </summary>
    public void move_Dest() {
        Vector3 localPosition = transform.localPosition;
        float deltatime = Time.deltaTime * 10f;
        float x = Mathf.Abs(dest.x - localPosition.x);
        float y = Mathf.Abs(dest.y - localPosition.y);
        // x is already the absolute gap, so this snaps when that fraction reaches 1 or the axis is
        // already aligned.
        if (Mathf.Abs(deltatime * x) >= Mathf.Abs(dest.x - localPosition.x)) {
            localPosition.x = dest.x;
        }
        else {
            if (localPosition.x < dest.x)
                localPosition.x = localPosition.x + deltatime * x;
            else
                localPosition.x = localPosition.x - deltatime * x;
        }
        if (Mathf.Abs(deltatime * y) >= Mathf.Abs(dest.y - localPosition.y)) {
            localPosition.y = dest.y;

        }
        else {
            if (localPosition.y < dest.y)
                localPosition.y = localPosition.y + deltatime * y;
            else
                localPosition.y = localPosition.y - deltatime * y;
        }
        transform.localPosition = localPosition;
    }
    public void move_Dest_Fadein() {
        Vector3 localPosition = transform.localPosition;
        float deltatime = Time.deltaTime * 10f;
        float x = Mathf.Abs(dest.x - localPosition.x);
        float y = Mathf.Abs(dest.y - localPosition.y);
        if (Mathf.Abs(deltatime * x) >= Mathf.Abs(dest.x - localPosition.x)) {
            localPosition.x = dest.x;
        }
        else {
            if (localPosition.x < dest.x)
                localPosition.x = localPosition.x + deltatime * x;
            else
                localPosition.x = localPosition.x - deltatime * x;
        }
        if (Mathf.Abs(deltatime * y) >= Mathf.Abs(dest.y - localPosition.y)) {
            localPosition.y = dest.y;

        }
        else {
            if (localPosition.y < dest.y)
                localPosition.y = localPosition.y + deltatime * y;
            else
                localPosition.y = localPosition.y - deltatime * y;
        }
        Color objColor = GetComponent<SpriteRenderer>().color;
        if (objColor.a < 1) {
            objColor.a += 0.02f;
            GetComponent<SpriteRenderer>().color = objColor;
        }
        Vector3 scale = transform.localScale;
        // Grows 0.02 per step until reaching the target, so it can overshoot by less than 0.02.
        if (scale.x < GameManager.current.object_scale) {
            scale.x += 0.02f;
        }
        if (scale.y < GameManager.current.object_scale) {
            scale.y += 0.02f;
        }
        transform.localScale = scale;
        transform.localPosition = localPosition;
    }

    public void move_UpDown() {
        Vector3 localPosition = transform.localPosition;
        localPosition.y += 0.01f * speed.y;
        transform.localPosition = localPosition;
        if (Time.time < delta_time) {
            return;
        }
        // The next flip comes ten step-durations later, so the object moves about ten steps one
        // way before reversing.
        delta_time = Time.time + Time.deltaTime * 10f;
        speed.y *= -1;
    }
    /// <summary>
    /// Only sets the target; movement happens while move_function is move_Dest or move_Dest_Fadein.
    /// </summary>
    public void Move(Vector3 position) {
        dest = position;
    }
}
