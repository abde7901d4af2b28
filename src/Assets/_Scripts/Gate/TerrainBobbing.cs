/*
 * Bobs the object vertically about its start position on a sine curve. Update swings an angle
 * between about -π/2 and π/2, maps it to a height, and at each reversal AddOffset sets a pause
 * during which only the countdown runs.
 */
using UnityEngine;

public class TerrainBobbing : MonoBehaviour
{
    [SerializeField] float maxMovement = 1;
    [SerializeField] float bobTime = 2;

    [SerializeField] bool offSetOn = true;
    [SerializeField] float setOffset;
    [SerializeField] float currentAngle;
    [SerializeField] bool angleIncreasing = true;
    [SerializeField] float maxOffset = 1.5f;
    [SerializeField] float minOffset = .5f;

    [SerializeField] Vector3 originalPos;

    public bool allowedToMove = true;

    void Start()
    {
        originalPos = transform.position;
    }

    // Update is called once per frame
    void Update()
    {
        if (allowedToMove)
        {
            if (setOffset <= 0)
            {
                if (angleIncreasing == true)
                {
                    currentAngle += Time.deltaTime;

                    // The flip happens only after passing π/2, so the angle can overshoot by one
                    // frame's deltaTime.
                    if (currentAngle > Mathf.PI / 2)
                    {
                        angleIncreasing = !angleIncreasing;
                        AddOffset();
                    }
                }
                else
                {
                    currentAngle -= Time.deltaTime;

                    if (currentAngle < -Mathf.PI / 2)
                    {
                        angleIncreasing = !angleIncreasing;
                        AddOffset();
                    }
                }

                // With bobTime 2 the factor is π/4, so at angle π/2 the height is sin(π²/8) ≈ 0.94
                // × maxMovement.
                float newYpos = maxMovement * Mathf.Sin(currentAngle * Mathf.PI * (1 / bobTime) * .5f);
                transform.position = originalPos + new Vector3(0, newYpos, 0);
            }
            else
            {
                setOffset -= Time.deltaTime;
            }
        }
    }

    private void AddOffset()
    {
        if (offSetOn == true)
        {
            // Random pause length; with offSetOn false every pause is maxOffset.
            setOffset = Random.Range(minOffset, maxOffset);
        }
        else
        {
            setOffset = maxOffset;
        }
    }
}
