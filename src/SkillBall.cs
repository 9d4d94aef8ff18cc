/*
 * Declares an empty MonoBehaviour with no fields or behavior.
 */
using UnityEngine;
using DG.Tweening;

public class SkillBall : MonoBehaviour
{
}
