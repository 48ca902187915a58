/*
 * Turns a WSDL address, proxy class name and method name into a callable delegate: the constructor
 * downloads the service description, generates a SOAP client proxy, compiles it in memory,
 * instantiates the proxy class and binds the named method by reflection. Send then only invokes
 * that delegate with the message string. All network and compiler work happens once per instance,
 * in the constructor, whose failures propagate to the caller; after construction, failures surface
 * only as a false result from Send.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.IO;
using System.Net;
using System.Reflection;
using System.Web.Services.Description;
using System.Xml.Serialization;

namespace TorneFen.CarUtils.Messaging.Sender
{
    internal class WebServiceMessageSender : IMessageSender
    {
        /// <summary>
        /// Built once in the constructor; when compilation succeeds it captures a single proxy
        /// instance that every Send call reuses.
        /// </summary>
        private readonly Action<string> _compiledMethod;
        private const string NameSpace = "TorneFen.CarUtils.Messaging.Sender.WebServiceProxy";

        public WebServiceMessageSender(string wsdlUrl, string className, string methodName)
        {
            _compiledMethod = CompileMethod(wsdlUrl, methodName, NameSpace, className);
        }

        public bool Send(string message)
        {
            try
            {
                _compiledMethod(message);
                return true;
            }
            catch
            {
                // Every exception is swallowed, including failed compilation and errors from the
                // remote call wrapped by reflection, so false is the only failure signal.
                return false;
            }
        }

        private Action<string> CompileMethod(string wsdlUrl, string methodName, string nameSpace, string className)
        {
            #region 从网络上读取WebService结构

            ServiceDescription description;

            using (WebClient client = new WebClient())
            using (Stream stream = client.OpenRead(wsdlUrl))
            {
                description = ServiceDescription.Read(stream);
            }

            #endregion

            #region 初始化一个WebService解析器，并设置它的一些属性

            ServiceDescriptionImporter importer = new ServiceDescriptionImporter();

            importer.ProtocolName = "Soap"; // 设置节点协议

            importer.Style = ServiceDescriptionImportStyle.Client; //设置导入模式为客户端

            importer.CodeGenerationOptions = CodeGenerationOptions.GenerateProperties | CodeGenerationOptions.GenerateNewAsync; // 设置生成代码的类型

            importer.AddServiceDescription(description, null, null);  // 添加WSDL文档

            #endregion

            #region 使用CodeDom编译

            CodeNamespace codeNamespace = new CodeNamespace(nameSpace); //创建命名空间

            CodeCompileUnit codeUnit = new CodeCompileUnit();

            codeUnit.Namespaces.Add(codeNamespace);

            importer.Import(codeNamespace, codeUnit);

            CodeDomProvider provider = CodeDomProvider.CreateProvider("CSharp");

            CompilerParameters parameter = new CompilerParameters();
            parameter.GenerateExecutable = false;
            // The compiled proxy is loaded into the current process rather than written to disk,
            // so each constructed sender adds another assembly.
            parameter.GenerateInMemory = true;
            parameter.ReferencedAssemblies.Add("System.dll");
            parameter.ReferencedAssemblies.Add("System.Xml.dll");
            parameter.ReferencedAssemblies.Add("System.Web.Services.dll");
            parameter.ReferencedAssemblies.Add("System.Data.dll");

            CompilerResults result = provider.CompileAssemblyFromDom(parameter, codeUnit);

            #endregion

            #region 通过反射调用
            Action<string> method;
            if (result.Errors.HasErrors)
            {
                // When compilation reports errors, the delegate throws, so every Send returns false.
                method = message => { throw new InvalidOperationException("The web service proxy did not compile."); };
            }
            else
            {
                // The proxy type name joins the constant namespace and className with a dot, so
                // className Svc gives TorneFen.CarUtils.Messaging.Sender.WebServiceProxy.Svc; the
                // empty-namespace branch cannot occur here.
                Assembly assembly = result.CompiledAssembly; //获取编译后的程序集
                //获取程序集全称
                Type webserviceType = assembly.GetType(string.Format("{0}{1}{2}", nameSpace, string.IsNullOrEmpty(nameSpace) ? "" : ".", className));
                object webserviceObject = Activator.CreateInstance(webserviceType); //通过反射实例化WebService类
                var webMethod = webserviceType.GetMethod(methodName);
                // The argument array holds only the message, so the bound method must take exactly
                // one parameter that accepts a string; otherwise Invoke throws and Send returns
                // false.
                method = message => webMethod.Invoke(webserviceObject, new[] { message });
            }

            return method;

            #endregion
        }
    }

}
