/*
 * Sets one float property on a renderer's material from an animator phase, mapped linearly from
 * MinValue to MaxValue. LateUpdate applies CurrentPhase each active frame, and
 * setObserverByCustomPhase takes any other phase through the same steps.
 */
using UnityEngine;


public class ObserveAndSetFloatRenderParam : BaseObserver, ObserverSimpleAnimator
{

        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase SimpleAnimator;

        [SerializeField]
        private Renderer RendererToSet;

        [SerializeField]
        private string ParamName = "_Boost";

        private int
            CashedParam;

        [SerializeField]
        private float
            MinValue;
        [SerializeField]
        private float
            MaxValue = 1;
        [SerializeField]
        private AnimationCurve ModificationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [SerializeField]
        private bool InvertShourcePhase;

        [SerializeField]
        private bool UseSharedMaterial = true;

        public   override void Start()
        {
                base.Start();
                // Cached property ID; ParamName is read only here.
                CashedParam = Shader.PropertyToID(ParamName);
        }

        private void LateUpdate()
        {
                if (!ObserverActive)
                {
                        return;
                }

                if (SimpleAnimator == null)
                {
                        return;
                }
                updateObjectsByPhase(SimpleAnimator.CurrentPhase);

        }

        private void updateObjectsByPhase(float Phase)
        {

                if (RendererToSet == null)
                {
                        return;
                }

                float phase = Phase;

                phase = ModificationCurve.Evaluate(phase);

                // Inversion is applied after the curve, to its output.
                phase = InvertShourcePhase ? 1 - phase : phase;

                // Unclamped linear mapping. With MinValue 0 and MaxValue 2, phase 0.5 gives 1 and
                // phase 1.5 gives 3, so curve outputs outside 0..1 go past the range.
                float LerpFloat = ((MaxValue - MinValue) * phase) + MinValue;

                if (UseSharedMaterial)
                {

                        // Writing through sharedMaterial affects all renderers using that
                        // material; material creates and edits a copy for this renderer only.
                        RendererToSet.sharedMaterial.SetFloat(CashedParam, LerpFloat);
                }
                else
                {
                        RendererToSet.material.SetFloat(CashedParam, LerpFloat);
                }
        }

        public void setObserverByCustomPhase(float customPhase)
        {
                updateObjectsByPhase(customPhase);
        }
}
