/*
 * Debug-panel tool that uses reflection to find loaded subclasses of MetricEventContainer. It
 * sorts them into two lists, events that CreateInstance can build and those it cannot, and can
 * send test data for the buildable ones. The list attributes bind each entry's name, subtitle and
 * press handling to named methods on TestMetricsEventContainer. Each action ends by refreshing the
 * current panel page so the lists redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BrunoMikoski.DebugTools;
using System.Reflection;
using UnityEngine;

namespace GARRAREX.Metrics
{
  [DebuggableClass]
  public class MetricsTestTool : MonoBehaviour
  {
    [DebuggableList(Path = "Events", NameLookupMethodName = "GetEventName", InvokeMethodName = "OnPressed", SubtitleLookupMethodName = "GetSubtitle")]
    private List<TestMetricsEventContainer> m_MetricsClasses = new List<TestMetricsEventContainer>();

    [DebuggableList(Path = "Unusable Events", NameLookupMethodName = "GetEventName", InvokeMethodName = "OnPressed", SubtitleLookupMethodName = "GetSubtitle")]
    private List<TestMetricsEventContainer> m_UnusableMetricsClasses = new List<TestMetricsEventContainer>();

    [DebuggableMethod(Path = "Find Metrics Events")]
    public void AssembleMetricsContainerList()
    {
      // Both lists are cleared first, so pressing Find again rebuilds them instead of adding
      // duplicates.
      this.m_MetricsClasses.Clear();
      this.m_UnusableMetricsClasses.Clear();
      // IsSubclassOf matches direct and indirect subclasses, but not MetricEventContainer itself.
      // The search covers every assembly loaded into the current domain.
      IEnumerable<Type> source = AppDomain.CurrentDomain.GetAssemblies().SelectMany<Assembly, Type>(assembly => assembly.GetTypes()).Where<Type>(type => type.IsSubclassOf(typeof (MetricEventContainer)));
      foreach (Type type in source)
      {
        TestMetricsEventContainer MetricEventContainer = new TestMetricsEventContainer(type.Name , type);
        // The result of CreateInstance alone decides the list. Types it cannot build are still
        // shown, under Unusable Events.
        if (MetricEventContainer.CreateInstance())
          this.m_MetricsClasses.Add(MetricEventContainer);
        else
          this.m_UnusableMetricsClasses.Add(MetricEventContainer);
      }
      DebugPanel.RefreshCurrentPage();
    }

    [DebuggableMethod(Path = "Send All")]
    public void SendAllTestEvents()
    {
      // Only the usable list is sent. It stays empty until Find Metrics Events has run.
      foreach (TestMetricsEventContainer metricsClass in this.m_MetricsClasses)
        metricsClass.SendTestData();
      DebugPanel.RefreshCurrentPage();
    }

    [DebuggableMethod(Path = "Forget Metrics Events")]
    public void DestroyMetricsContainerList()
    {
      // Forgetting empties both lists without sending anything.
      this.m_MetricsClasses.Clear();
      this.m_UnusableMetricsClasses.Clear();
      DebugPanel.RefreshCurrentPage();
    }
  }
}
