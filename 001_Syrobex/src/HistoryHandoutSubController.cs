/*
 * Reuses the history list behaviour unchanged, adding no members of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class HistoryHandoutSubController : HistorySystemSubController
{
}
