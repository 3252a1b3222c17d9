/*
 * Adds null-tolerant wrappers, so callers can set up or animate a player rank gauge through a
 * reference that may be null, which then does nothing.
 */
using UnityEngine;
using System;

public static class PlayerExpGaugeExtention {
	public static void SetInitPlayerExpgauge(this PlayerExpGaugeView self, int rank, int exp){
		if (self != null) {
			self.InitPlayerExpgauge (rank, exp);
		}

	}

	public static void SetGaugeMove(this PlayerExpGaugeView self, int startLv, int startExp, int addExp, Action levelUpAction = null, Action endAction = null){
		if (self != null) {
			self.GaugeMove (startLv, startExp, addExp, levelUpAction, endAction);
		}
	}
}
