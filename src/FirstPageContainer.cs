/*
 * Unity component holding inspector references to a regular page and a dev page.
 */
using UnityEngine;

class FirstPageContainer : MonoBehaviour
{
    [SerializeField]
    public Page Page;
    [SerializeField]
    public Page DevPage;
}
