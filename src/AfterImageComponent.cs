using UnityEngine;

/// <summary>
/// After-image trail of a character model. Play(time, interval, fadeTime) runs for time seconds,
/// unless Stop ends it first: every interval seconds each skinned mesh of the model leaves a copy of
/// its current pose in place, drawn with shaderAfterMat and removed after fadeTime seconds.
/// </summary>
public class AfterImageComponent : MonoBehaviour
{
    public Material shaderAfterMat;

    private bool _isPlaying = false;
    private float _playTime = 0f;
    private float _interval = 0f;
    private float _fadeTime = 0f;
    private float _intervalTime = 0f;

    public bool isPlaying
    {
        get { return _isPlaying; }
    }

    public void Play(float time, float interval, float fadeTime)
    {
        _playTime = time;
        _interval = interval;
        _fadeTime = fadeTime;
        _intervalTime = 0f;
        _isPlaying = true;
    }

    public void Stop()
    {
        _isPlaying = false;
    }

    void Update()
    {
        if (_isPlaying == false)
            return;

        _playTime -= Time.deltaTime;
        if (_playTime <= 0f)
        {
            _isPlaying = false;
            return;
        }

        _intervalTime -= Time.deltaTime;
        if (_intervalTime <= 0f)
        {
            _intervalTime += _interval;
            MakeImage();
        }
    }

    void MakeImage()
    {
        SkinnedMeshRenderer[] renderers = GetComponentsInChildren<SkinnedMeshRenderer>();
        for (int i = 0; i < renderers.Length; ++i)
        {
            Mesh mesh = new Mesh();
            renderers[i].BakeMesh(mesh);

            GameObject image = new GameObject("AfterImage");
            image.transform.position = renderers[i].transform.position;
            image.transform.rotation = renderers[i].transform.rotation;
            image.AddComponent<MeshFilter>().mesh = mesh;
            image.AddComponent<MeshRenderer>().material = shaderAfterMat;

            Destroy(image, _fadeTime);
        }
    }
}
