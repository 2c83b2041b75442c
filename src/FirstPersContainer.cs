/*
 * Unity component holding inspector references to a pers view and a back view.
 */
using UnityEngine;

class FirstPersContainer : MonoBehaviour
{
    [SerializeField]
    public PersView Pers;
    [SerializeField]
    public BackView Back;
}
