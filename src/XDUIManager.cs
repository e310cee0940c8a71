/*
 * Declares an empty MonoBehaviour component with no fields or methods.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using SimpleJSON;
using Facebook.Unity;
using UnityEngine.Networking;
using UnityEngine.Purchasing;

public class XDUIManager : MonoBehaviour
{
}
