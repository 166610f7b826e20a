/*
 * Inspector playground where Odin buttons, usable only in play mode, run the string extension, the
 * weighted random selection and the camera shake helpers. The serialized test fields and the empty
 * lifecycle methods add no behaviour.
 */
using UnityEngine;
using UnityEngine.UI;
using Sirenix.OdinInspector;
using TMPro;

[DisallowMultipleComponent]
public class Demo : MonoBehaviour
{                   
    [SerializeField] private bool _testBool;
    [SerializeField] private int _testInt;
    [SerializeField] private float _testFloat;
    [SerializeField] private string _testString;
    [SerializeField] private Vector2 _testVector2;
    [SerializeField] private Vector3 _testVector3;
    [SerializeField] private GameObject _testGameObject;
    [SerializeField] private GameObject _testPrefab;
    [SerializeField] private Transform _testTransform;
    [SerializeField] private RectTransform _testRectTransform;
    [SerializeField] private Image _testImage;
    [SerializeField] private Button _testButton;
    [SerializeField] private ScrollRect _testScrollRect;
    [SerializeField] private Scrollbar _testScrollbar;
    [SerializeField] private Slider _testSlider;
    [SerializeField] private TextMeshProUGUI _testTextMeshProUGUI;

    private void Awake()
    {
        
    }

    private void Start()
    {
        
    }

    private void Update()
    {
        
    }

    [DisableInEditorMode]
    [Button("First Demo Method", ButtonSizes.Small)]
    public void FirstDemoMethod()
    {
        string testString = "demoooo";
        // Only the result of RemoveEverythingAfterFirst is logged; the string itself is a fixed
        // sample.
        testString = testString.RemoveEverythingAfterFirst("o");
        Debug.Log(testString);
    }

    [DisableInEditorMode]
    [Button("Second Demo Method", ButtonSizes.Small)]
    public void SecondDemoMethod()
    {
        // The weights sum to 1, so if selection is proportional to weight the 100 draws come up
        // roughly 58, 36 and 6 times.
        float[] weightedNumberArray = { 0.58f, 0.36f, 0.06f };
        for (int index = 0; index < 100; index++)
        {
            int selectedIndex = RandomExtension.FitnessProportionateSelection(weightedNumberArray);
            // Any index other than 0, 1 or 2 logs nothing.
            if(selectedIndex == 0)
                Debug.Log("Weak Enemy");
            else if(selectedIndex == 1)
                Debug.Log("Medium Enemy");
            else if(selectedIndex == 2)
                Debug.Log("Hard Enemy");
        }
    }

    [DisableInEditorMode]
    [Button("Third Demo Method", ButtonSizes.Small)]
    public void ThirdDemoMethod()
    {
        // These go straight to DOTween's DOShakePosition: duration in seconds, strength as the
        // largest offset, vibrato as the number of shakes and randomness in degrees.
        // GameController ignores the call while a shake is still running.
        float duration = 0.3f;
        float strength = 0.25f;
        int vibrato = 15;
        float randomness = 90f;
        GameController.Instance.ShakeCamera(duration, strength, vibrato, randomness);
    }
}
