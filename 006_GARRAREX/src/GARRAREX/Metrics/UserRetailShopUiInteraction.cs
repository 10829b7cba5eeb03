/*
 * Metric event user_retail_shop_ui_interaction, recording category, active tab, type, subtype,
 * action type and action. Each value goes into the inherited parameters through a private setter.
 */
using System;


namespace GARRAREX.Metrics
{
    public class UserRetailShopUiInteraction : MetricEventContainer
    {
        
        private void SetCategory(string value)
        {
            this.parameters["category"] = value;
        }
        private void SetActiveTab(string value)
        {
            this.parameters["active_tab"] = value;
        }
        private void SetType(string value)
        {
            this.parameters["type"] = value;
        }
        private void SetSubtype(string value)
        {
            this.parameters["subtype"] = value;
        }
        private void SetActionType(string value)
        {
            this.parameters["action_type"] = value;
        }
        private void SetAction(string value)
        {
            this.parameters["action"] = value;
        }

        /// <summary>
        /// Writes all six keys in order, even for null arguments. Because the setters are private,
        /// the values cannot be changed through this class afterwards.
        /// </summary>
        public UserRetailShopUiInteraction(string Category, string ActiveTab, string Type, string Subtype, string ActionType, string Action) : base("user_retail_shop_ui_interaction")
        {
            this.SetCategory(Category);
            this.SetActiveTab(ActiveTab);
            this.SetType(Type);
            this.SetSubtype(Subtype);
            this.SetActionType(ActionType);
            this.SetAction(Action);
        }
    }
}
