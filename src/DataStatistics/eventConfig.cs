/*
 * Serializable shape of the analytics config. Before forwarding events, EventController checks
 * currencies, item types and custom dimension values against these lists.
 */
using System;
using System.Collections.Generic;

namespace DataStatistics
{
    [Serializable]
    public class StatisticsEvent
    {
        public GameAnalytics gameanalytics;
    }
    [Serializable]
    public class GameAnalytics
    {
        public string gameKey;
        public string gameSecret;
        public List<string> currencies;
        public List<string> customDimensions01;
        public List<string> customDimensions02;
        public List<string> customDimensions03;
        public List<string> itemTypes;
    }
}
