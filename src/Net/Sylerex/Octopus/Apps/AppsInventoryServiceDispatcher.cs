/*
 * Server-side counterpart of the inventory client: it routes an incoming method name and
 * marshalled payload to a handler. Dispatch matches the name in a switch, unmarshals the matching
 * In type and calls the handler with the context and the unpacked fields. It then marshals the
 * returned Out value back into D. The dispatcher holds the marshaller and the handler it delegates
 * to. AppsInventoryServiceServer is the variant that acts as its own handler, so its subclasses
 * only override the six methods.
 */
using System;
using IRT;
using IRT.Marshaller;
using IRT.Transport;
using Net.Sylerex.Octopus.Common;
using Net.Sylerex.Services.Bookkeeper;
using Environment = Net.Sylerex.Octopus.Common.Environment;
namespace Net.Sylerex.Octopus.Apps
{
    public class AppsInventoryServiceDispatcher<C, D> : IServiceDispatcher<C, D>
    {
        protected IMarshaller<D> marshaller;
        protected IAppsInventoryServiceServer<C> server;

        /// <summary>
        /// These are the same six names the Dispatch switch handles, so adding a method means
        /// updating both. GetSupportedMethods hands out this one shared array instance on every
        /// call.
        /// </summary>
        static readonly string[] methods = new string[] {
                "createItem",
                "updateItem",
                "deleteItem",
                "getItems",
                "registerItem",
                "unregisterItem"
            };

        public AppsInventoryServiceDispatcher(IMarshaller<D> marshaller, IAppsInventoryServiceServer<C> server)
        {
            this.marshaller = marshaller;
            this.server = server;
        }
        public string GetSupportedService()
        {
            return "AppsInventoryService";
        }
        public string[] GetSupportedMethods()
        {
            return AppsInventoryServiceDispatcher<C, D>.methods;
        }
        /// <summary>
        /// A name outside the switch falls through to the DispatcherException, whose message
        /// carries the name. That includes null, because a string switch matches no case on null.
        /// </summary>
        public D Dispatch(C ctx, string method, D data)
        {
            switch (method)
            {
                case "createItem":
                    {
                        var input = marshaller.Unmarshal<AppsInventoryService.InCreateItem>(data);
                        return marshaller.Marshal<AppsInventoryService.OutCreateItem>(server.CreateItem(ctx, input.App, input.Content));
                    }
                case "updateItem":
                    {
                        var input = marshaller.Unmarshal<AppsInventoryService.InUpdateItem>(data);
                        return marshaller.Marshal<AppsInventoryService.OutUpdateItem>(server.UpdateItem(ctx, input.Item));
                    }
                case "deleteItem":
                    {
                        var input = marshaller.Unmarshal<AppsInventoryService.InDeleteItem>(data);
                        return marshaller.Marshal<AppsInventoryService.OutDeleteItem>(server.DeleteItem(ctx, input.Id));
                    }
                case "getItems":
                    {
                        var input = marshaller.Unmarshal<AppsInventoryService.InGetItems>(data);
                        return marshaller.Marshal<AppsInventoryService.OutGetItems>(server.GetItems(ctx, input.App));
                    }
                case "registerItem":
                    {
                        var input = marshaller.Unmarshal<AppsInventoryService.InRegisterItem>(data);
                        // RegisterItem and UnregisterItem pass both Id and Env, while each other
                        // case passes the context plus the fields of its own In type.
                        return marshaller.Marshal<AppsInventoryService.OutRegisterItem>(server.RegisterItem(ctx, input.Id, input.Env));
                    }
                case "unregisterItem":
                    {
                        var input = marshaller.Unmarshal<AppsInventoryService.InUnregisterItem>(data);
                        return marshaller.Marshal<AppsInventoryService.OutUnregisterItem>(server.UnregisterItem(ctx, input.Id, input.Env));
                    }
            }
            throw new DispatcherException(String.Format("Method {0} is not supported by AppsInventoryServiceDispatcher.", method));
        }
    }

    public abstract class AppsInventoryServiceServer<C, D> :
        AppsInventoryServiceDispatcher<C, D>, IAppsInventoryServiceServer<C>
    {
        /// <summary>
        /// The base constructor is given null for the handler, and then server is set to this. From
        /// then on, Dispatch calls this object's own virtual methods.
        /// </summary>
        public AppsInventoryServiceServer(IMarshaller<D> marshaller) : base(marshaller, null)
        {
            server = this;
        }
        /// <summary>
        /// Each default body returns null. A subclass overrides only the methods it serves, and
        /// Dispatch marshals whatever the chosen method returns.
        /// </summary>
        public virtual AppsInventoryService.OutCreateItem CreateItem(C ctx, AppID app, PortalInventoryItemContent content)
        {
            return null;
        }
        public virtual AppsInventoryService.OutUpdateItem UpdateItem(C ctx, PortalInventoryItem item)
        {
            return null;
        }
        public virtual AppsInventoryService.OutDeleteItem DeleteItem(C ctx, ItemID id)
        {
            return null;
        }
        public virtual AppsInventoryService.OutGetItems GetItems(C ctx, AppID app)
        {
            return null;
        }
        public virtual AppsInventoryService.OutRegisterItem RegisterItem(C ctx, ItemID id, Environment env)
        {
            return null;
        }
        public virtual AppsInventoryService.OutUnregisterItem UnregisterItem(C ctx, ItemID id, Environment env)
        {
            return null;
        }

    }
} // namespace Net.Sylerex.Octopus.Apps
