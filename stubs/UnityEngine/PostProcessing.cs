// Stand-in for Unity's Post-processing Stack v1 (UnityEngine.PostProcessing): the effect models
// keep their settings; nothing is drawn.
namespace UnityEngine.PostProcessing
{
    public abstract class PostProcessingModel { }

    public sealed class VignetteModel : PostProcessingModel
    {
        /// <summary>
        /// This stub keeps only intensity, unlike the stack's Settings, which also holds color,
        /// center, smoothness and roundness.
        /// </summary>
        public struct Settings
        {
            public float intensity;
        }

        public Settings settings { get; set; } = new Settings { intensity = 0.45f };
    }

    public abstract class PostProcessingComponentBase
    {
        public abstract PostProcessingModel GetModel();
    }

    public sealed class VignetteComponent : PostProcessingComponentBase
    {
        readonly VignetteModel m_Model = new VignetteModel();
        public override PostProcessingModel GetModel() => m_Model;
    }

    public sealed class PostProcessingBehaviour : MonoBehaviour
    {
        public VignetteComponent vignette { get; } = new VignetteComponent();
    }
}
