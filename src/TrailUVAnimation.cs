/*
 * Plays a sprite-sheet animation by changing the texture scale and offset of the renderer's shared
 * material. It advances one cell each time the speed-scaled time passes half a second. textureTail
 * holds the grid's column and row counts, and the cell index wraps to zero after the last cell.
 */
using UnityEngine;

public class TrailUVAnimation : MonoBehaviour
{
    public Vector2 textureTail;
    public float animationSpeed = 1;
    Vector2 m_offset = new Vector2();
    Vector2 m_tiling = new Vector2();
    private float _delayTime = 0.5f;
    private Renderer _renderer;

    public Material _mat;
    private int _count = 0;
    private float _aniTime = 0;

    public Renderer renderer
    {
        set { _renderer = value; }
        get { return _renderer; }
    }

    void Awake()
    {
        _renderer = GetComponent<Renderer>();

        if ((bool)_renderer)
        {
            // This is the shared material, so every renderer that uses it animates together.
            _mat = _renderer.sharedMaterial;

            m_tiling.x = 1.0f / (float)textureTail.x;
            m_tiling.y = 1.0f / (float)textureTail.y;
        }
        else
        {
            // Without a Renderer the component disables itself and Update stops running.
            enabled = false;
        }
    }

    void Update()
    {
        if (_renderer != null)
        {
            _aniTime += Time.deltaTime * animationSpeed;

            if (_aniTime > _delayTime)
            {
                SetTextureUV(_count);
                _count++;

                if (_count >= (textureTail.x * textureTail.y))
                {
                    _count = 0;
                }

                _aniTime = 0;
            }
        }
    }

    public void SetTextureUV(int count)
    {
        if (_mat != null)
        {
            //위치를 계산한다.
            m_tiling.x = 1.0f / (float)textureTail.x;
            m_tiling.y = 1.0f / (float)textureTail.y;

            _mat.mainTextureScale = m_tiling;

            // Cells run down each column first. In a 4 by 2 grid, count 5 gives column 2 and row
            // 1, so offset x is 0.5 and offset y is 1 − 0.5 × 2 = 0, the bottom row.
            int _x = (int)(count / textureTail.y);
            int _y = (int)(count % textureTail.y);

            m_offset.x = (float)_x * m_tiling.x;
            m_offset.y = 1.0f - m_tiling.y * (_y + 1);
            _mat.mainTextureOffset = m_offset;
        }
    }
}
