public class OtoTensionGauge { }
