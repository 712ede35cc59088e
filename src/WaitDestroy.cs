/*
 * Destroys its GameObject once waitTime seconds of scaled time have passed. The flag makes sure
 * Destroy is requested only once.
 */
using UnityEngine;

public class WaitDestroy : MonoBehaviour
{
    public float waitTime;
    private float _playTime = 0;
    private bool isDestroy = false;

    // Update is called once per frame
    void Update()
    {
        _playTime += Time.deltaTime;

        if (isDestroy == false)
        {
            if (waitTime < _playTime)
            {
                Destroy(this.gameObject);
                isDestroy = true;
            }
        }
    }
}
