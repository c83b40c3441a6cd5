using UnityEngine;

namespace Velberen.Plugins.Utils
{
    /// <summary>
    /// Base class for creating a UI Screen. All screens must be instantiated as a prefab in a Layer.
    /// Each screen has an ID that distinguished it from the rest and then can be invoked from the UIMainController and its layer
    /// </summary>
    /// <typeparam name="T">IScreenProperties specialization class that stores the information of the element</typeparam>
    public abstract class AUIScreenController<T> : MonoBehaviour, IUIScreenController where T : IScreenProperties
    {
        /// <summary>
        /// Transitions assigned here are played by Show and Hide. If one is left empty, that step
        /// happens instantly.
        /// </summary>
        [SerializeField] [Header("Screen Animations")]
        protected ATransitionComponent m_animIn;
        [SerializeField]
        protected ATransitionComponent m_animOut;
        [SerializeField] [Header("Screen properties")] 
        protected T m_properties;
        
        protected UIMainController m_mainController;
        protected AUILayerController<IUIScreenController> m_layerController;

        private bool m_isVisible;

        /// <summary>
        /// Defines how the IScreenProperties are set on the specialized class
        /// </summary>
        protected abstract void OnPropertiesSet();

        /// <summary>
        /// Save the state of visibility of the screen. On set calls OnVisible if true or OnInvisible if false
        /// </summary>
        public bool IsVisible
        {
            get { return m_isVisible; }
            private set
            {
                if(m_isVisible == value) return;
                m_isVisible = value;
                if(m_isVisible)
                    OnVisible();
                else
                    OnInvisible();
            }
        }

        public string ScreenId { get; set; }
        
        /// <summary>
        /// Called when IsVisible is changed to true
        /// </summary>
        protected virtual void OnVisible(){}
        
        /// <summary>
        /// Called when IsVisible is changed to false
        /// </summary>
        protected virtual void OnInvisible(){}
        
        protected virtual void OnAnimInFinished(){}
        protected virtual void OnAnimOutFinished()
        {
            IsVisible = false;
            gameObject.SetActive(false);
        }

        /// <summary>
        /// The screen id is taken from the GameObject name, so renaming the prefab instance changes
        /// the id other code uses to look up the screen.
        /// </summary>
        public virtual void Initialize(UIMainController mainController, AUILayerController<IUIScreenController> layerController)
        {
            m_mainController = mainController;
            m_layerController = layerController;
            ScreenId = name;
        }

        /// <summary>
        /// Plays the In Animation if it was provided
        /// </summary>
        public virtual void Show(IScreenProperties properties = null)
        {
            if (properties != null)
            {
                m_properties = (T)properties;
            }
            gameObject.SetActive(true);
            IsVisible = true;
            OnPropertiesSet();
            if (m_animIn != null)
            {
                m_animIn.Animate(transform, OnAnimInFinished);
            }
        }

        /// <summary>
        /// Plays the Out Animation if it was provided. OnAnimOutFinished called after the animation is finished.
        /// However, it's called immediately if no animation is provided
        /// </summary>
        public virtual void Hide()
        {
            Debug.Log("Escondo " + name);
            if (m_animOut != null)
            {
                m_animOut.Animate(transform, OnAnimOutFinished);
            }
            else
            {
                OnAnimOutFinished();
            }
        }
    }
}
