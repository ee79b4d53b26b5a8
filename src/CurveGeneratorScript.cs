using UnityEngine;

/// <summary>
/// Simulates a falling body with quadratic air drag and builds an output curve that maps fallen
/// distance back to time, so the curve can drive a drop animation.
/// </summary>
public class CurveGeneratorScript : MonoBehaviour
{
    [Header("Output")]
    public AnimationCurve output;

    [Header("Intermediate Curves")]
    public AnimationCurve accelarationCurve;
    public AnimationCurve speedCurve;
    public AnimationCurve altitudeCurve;

    float speed;
    float accelaration;
    float altitude;

    public int keyAmount = 10;
    float E = 0.001f;
    [Header("Parameters")]
    public float mass = 0.1f;               // Kg
    public float gravity = 9.81f;           // m / s^2
    public float rho = 50f;                 // Kg / m^3
    public float coefficient = 0.5f;        // total air drag = coefficient * crossSectionArea
    public float radius = 10f;              // cm
    public float scale_factor = 100f;       // 1 / scaleFactor = meter/cm
    public float timestep = 0.1f;
    public float totalTime = 2.0f;          // sec

    /// <summary>
    /// Rebuilds the three intermediate curves from rest, one key per timestep; Generate depends on
    /// altitudeCurve being filled here.
    /// </summary>
    private void Simulate()
    {
        // Creating a new AnimationCurve Object
        accelarationCurve = new AnimationCurve();
        speedCurve = new AnimationCurve();
        altitudeCurve = new AnimationCurve();

        // Reset variables
        speed = 0f;
        accelaration = 0f;
        altitude = 0f;

        // crossSectionArea in m^2
        float crossSectionArea = Mathf.PI * radius * radius / 10000f;

        // The step count is totalTime / timestep, so 2.0 / 0.1 gives about 20 keys at times 0 to
        // 1.9.
        for (int i = 0; i < totalTime / timestep; i++)
        {
            // Calculating aggregated force
            float force = mass * gravity;
            // Drag opposes the downward fall and grows with speed squared; speed starts at 0, so
            // the first step is pure gravity.
            force += -0.5f * rho * coefficient * crossSectionArea * speed * speed;

            // Altitude
            float S = speed * timestep + 0.5f * accelaration * timestep * timestep;
            // Distance in meters is scaled by scale_factor, so with 100 the altitude is in cm.
            altitude += S * scale_factor;

            // Calculating Acceleration
            float newAcceleration = force / mass;

            // Delta Speed
            float deltaSpeed = 0.5f * (accelaration + newAcceleration) * timestep;

            // Update Speed
            speed += deltaSpeed;

            // Update Acceleration
            accelaration = newAcceleration;

            // Add Unity AnimationCurve
            speedCurve.AddKey(i * timestep, (speed));
            accelarationCurve.AddKey(i * timestep, (accelaration));
            altitudeCurve.AddKey(i * timestep, (altitude));
        }
    }

    /// <summary>
    /// Output keys are (time, distance): each distance i / 4 is looked up as a time on the altitude
    /// curve, so key i sits where the body has fallen i / 4 units.
    /// </summary>
    public void Generate()
    {
        Simulate();

        // Throw Animation Curve
        output = new AnimationCurve();

        // Initial is 0 units and, at time = 0s
        output.AddKey(0, 0);

        // Now, we need to index keyAmount + 1 number of key frames
        // starting from 1 => EXCLUDING 0.
        for (int i = 1; i <= keyAmount; i++)
        {
            // Adds the specific key frame to the output animation curvef
            output.AddKey(StartSearch(i / 4f), i / 4f);
        }
    }

    // From the left boundary (0, for time)
    // Try to find the right boundary for a given value
    float StartSearch(float y)
    {
        return Search(0, totalTime, y);
    }

    /// <summary>
    /// Bisection over time that assumes altitude only grows with time. It recurses until the value
    /// is within E of y, with no depth limit, so a y outside the simulated range keeps halving the
    /// interval.
    /// </summary>
    float Search(float left, float right, float y)
    {
        // x is the middle of left and right boundary
        float x = (right + left) / 2;

        // Current y value for x
        float value = GetValue(x);

        if (Mathf.Abs(value - y) <= E)
        {
            Debug.Log(x + " " + y);
            return x;
        }
        else if (value >= y)
        {
            return Search(left, x, y);
        }
        else
        {
            return Search(x, right, y);
        }
    }

    float GetValue(float x)
    {
        return altitudeCurve.Evaluate(x);
    }
}
