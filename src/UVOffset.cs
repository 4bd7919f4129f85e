using UnityEngine;

/// <summary>
/// <para>
/// Contains information aboxut material uv offset and scale. Useful for transforming between different
/// texture schemes.
/// </para>
/// </summary>
[System.Serializable]
public sealed class UVOffset {
    /// <summary>
    /// Uv offset
    /// </summary>
    public Vector2 offset;
    /// <summary>
    /// Uv scale
    /// </summary>
    public Vector2 scale;

    /// <summary>
    /// <para>
    /// Creates a uv offset class starting at a uv offset and scale
    /// </para>
    /// </summary>
    /// <param name="offset">Starty Offset</param>
    /// <param name="scale">Starting scale</param>
    public UVOffset(Vector2 offset, Vector2 scale) {
        // Vector2 is a struct, so the stored offset and scale are independent of the caller's
        // variables.
        this.offset = offset;
        this.scale = scale;
    }

    /// <summary>
    /// <para>
    /// Lerps a value from one offset and scale to the next
    /// </para>
    /// </summary>
    /// <param name="from">Starting uv</param>
    /// <param name="to">Ending uv</param>
    /// <param name="t">time</param>
    /// <returns>Lerped uv for the timeframe</returns>
    public static UVOffset Lerp(UVOffset from, UVOffset to, float t) {
        return new UVOffset(Vector2.Lerp(from.offset, to.offset, t), Vector2.Lerp(from.scale, to.scale, t));
    }

    /// <summary>
    /// <para>
    /// Generates an average of two different uv offsets
    /// </para>
    /// </summary>
    /// <param name="u1">First uv offset</param>
    /// <param name="u2">Second uv offset</param>
    /// <returns>Average of two uv offsets </returns>
    public static UVOffset Average(UVOffset u1, UVOffset u2) {
        // Component-wise mean. Example: offsets (0,0) and (1,0.5) give (0.5,0.25).
        return new UVOffset((u1.offset + u2.offset) / 2f, (u1.scale + u2.scale) / 2f);
    }

    /// <summary>
    /// <para>
    /// Gets an original uv offset with no shift and no scale
    /// </para>
    /// </summary>
    public static UVOffset zero {
        get {
            // Scale is zero as well as offset, so multiplying by this scale collapses texture
            // coordinates.
            return new UVOffset(Vector2.zero, Vector2.zero);
        }
    }

    /// <summary>
    /// <para>
    /// Gets a new UVOffset instance where the uv offset shift is subtracted from one another
    /// and the scales are summed and averaged.
    /// </para>
    /// </summary>
    /// <param name="o1">First UV offset</param>
    /// <param name="o2">Second UV offset</param>
    /// <returns>New value resulting from mathematical operation defined.</returns>
    public static UVOffset operator -(UVOffset o1, UVOffset o2) {
        // Offsets subtract, but scales are averaged rather than subtracted. Example: scales (2,2)
        // and (4,4) give (3,3).
        return new UVOffset((o1.offset - o2.offset), (o1.scale + o2.scale) / 2);
    }

    /// <summary>
    /// <para>
    /// Gets a new UVOffset instance where the uv offset shifts are summed
    /// and the scales are summed and averaged.
    /// </para>
    /// </summary>
    /// <param name="o1">First UVOffset</param>
    /// <param name="o2">Second UVOffset</param>
    /// <returns>New value resulting from mathematical operation defined</returns>
    public static UVOffset operator +(UVOffset o1, UVOffset o2) {
        // Offsets add, while scales are averaged as in the minus operator, so a + b has the same
        // scale as a - b.
        return new UVOffset((o1.offset + o2.offset), (o1.scale + o2.scale) / 2);
    }

    /// <summary>
    /// <para>
    /// Scales the UV scale by the factor specified
    /// </para>
    /// </summary>
    /// <param name="scale">Factor to scale uv offset</param>
    public void Scale(float scale) {
        // Changes this instance in place. Scaled returns a copy instead.
        this.scale *= scale;
    }

    /// <summary>
    /// <para>
    /// Scales the current UV offset and returns a new instance;
    /// </para>
    /// </summary>
    /// <param name="scale">Factor to scale uv offset</param>
    /// <returns>New uv offset scaled</returns>
    public UVOffset Scaled(float scale) {
        // Offset is left unscaled; only the scale changes.
        return new UVOffset(offset, this.scale * scale); 
    }

}
