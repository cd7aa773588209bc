/*
 * Sets one color property on a renderer's material from the phase of an
 * ActionAnimatorTriggerMovableSimpleBase, blending from MinColor to MaxColor. LateUpdate applies
 * CurrentPhase each active frame, and setObserverByCustomPhase applies any other phase the same
 * way.
 */
using UnityEngine;


public class ObserveAndSetColorRenderParam : BaseObserver, ObserverSimpleAnimator
{

        [SerializeField]
        private ActionAnimatorTriggerMovableSimpleBase SimpleAnimator;

        [SerializeField]
        private Renderer RendererToSet;

        [SerializeField]
        private string ParamName = "_Color";

        private int
            CashedParam;

        [SerializeField]
        private Color
            MinColor = Color.white;
        [SerializeField]
        private Color
            MaxColor = Color.white;
        [SerializeField]
        private AnimationCurve ModificationCurve = AnimationCurve.Linear(0, 0, 1, 1);

        [SerializeField]
        private bool InvertShourcePhase;

        [SerializeField]
        private bool UseSharedMaterial = true;

        public   override void Start()
        {
                base.Start();
                // The property ID is looked up once, so changing ParamName after Start has no
                // effect.
                CashedParam = Shader.PropertyToID(ParamName);
        }

        /// <summary>
        /// Runs after the frame's Update calls and writes the color each active frame without
        /// checking for a change.
        /// </summary>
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

                // Here the curve comes first and inversion second, so inverting flips the curve's
                // output rather than its input.
                phase = InvertShourcePhase ? 1 - phase : phase;

                // Color.Lerp clamps the factor to 0..1; with white and black, 0.25 gives a 75
                // percent grey.
                Color LerpColor = Color.Lerp(MinColor, MaxColor, phase);

                if (UseSharedMaterial)
                {
                        // sharedMaterial changes the material asset seen by every renderer using
                        // it, while material gives this renderer its own copy.
                        RendererToSet.sharedMaterial.SetColor(CashedParam, LerpColor);
                }
                else
                {
                        RendererToSet.material.SetColor(CashedParam, LerpColor);
                }
        }

        public void setObserverByCustomPhase(float customPhase)
        {
                updateObjectsByPhase(customPhase);
        }



}
