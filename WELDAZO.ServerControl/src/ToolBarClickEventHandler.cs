/*
 * Delegate signature for handlers that receive the sender and a ToolBarClickEventArgs.
 */
using System.Web.UI;

public delegate void ToolBarClickEventHandler(object sender, ToolBarClickEventArgs e);
