/*
 * Serialized description of one scenario: its number and first week, its general settings, the
 * providers it uses, and the orders, incidents, news, status update templates, and CEO messages
 * and interventions it contains.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

[Serializable]
public class Scenario
{
    public int scenarioID;
    public int firstWeek;

    public ScenarioConfig general;
    /// <summary>
    /// Scenario number 0 marks the tutorial.
    /// </summary>
    public bool IsTutorial() { return scenarioID == 0; }
    
    public List<string> providerIDs = new List<string>();
    public List<Provider> providers = new List<Provider>();

    public List<Order> orders = new List<Order>();
    public List<Incident> incidents = new List<Incident>();

    public List<NewsItem> newsItems = new List<NewsItem>();

    public List<StatusUpdateTemplate> updates = new List<StatusUpdateTemplate>();

    public List<CEOMessage> ceoMessages = new List<CEOMessage>();
    public List<CEOIntervention> ceoInterventions = new List<CEOIntervention>();
}
