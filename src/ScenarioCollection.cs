/*
 * Top-level serialized set of providers and scenarios. Preprocess must run after loading to fill
 * the enum fields that are not serialized.
 */
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class ScenarioCollection
{
    public string versionName = "";

    public List<Provider> providers;
    public List<Scenario> scenarios;

    public void Preprocess()
    {
        // Neither list has an initializer, so both must be present in the loaded data or these
        // loops throw. Each scenario's own providers, news items and update templates are not
        // visited here.
        foreach (Provider p in providers)
        {
            p.Preprocess();
        }
        foreach (Scenario sc in scenarios)
        {
            sc.general.Preprocess();
            foreach (CEOMessage message in sc.ceoMessages)
            {
                message.Preprocess();
            }
            foreach (CEOIntervention intervention in sc.ceoInterventions)
            {
                intervention.Preprocess();
            }
            foreach (Incident incident in sc.incidents)
            {
                incident.Preprocess();
            }
            foreach (Order order in sc.orders)
            {
                order.Preprocess();
            }
        }
    }
}
