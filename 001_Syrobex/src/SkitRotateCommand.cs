/*
 * Rotates a transform from zero toward the given Euler angles, writing each axis every frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// 宿舎SkitCommand-回転シューないーと
public class SkitRotateCommand : ISkitCommand
{
		private Transform target = null;
		private Vector3 angle;

		public SkitRotateCommand(Transform _target, Vector3 _angle)
		{
				this.target = _target;
				this.angle = _angle;
		}

		// 通常皆無を想定。クラス名でコールはしない！
		public void SetData (params object[] args)
		{
		}

		// 実行
		public IEnumerator Execute ()
		{
				float t = 0;
				while (1 > t) {
						Vector3 euler = Vector3.Lerp (Vector3.zero, angle, t);
						target.SetEulerAnglesX (euler.x);
						target.SetEulerAnglesY (euler.y);
						target.SetEulerAnglesZ (euler.z);
						// t rises by a tenth of frame time and ignores game speed, so the turn
						// takes about ten seconds. The angle last written comes from a t just
						// below 1.
						t += Time.deltaTime * 0.1f;
						yield return null;
				}
		}
}
