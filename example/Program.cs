// 启动：搭好场景，一行命令一帧，直到退出或输入结束
new Scene().run(System.Console.In, System.Console.Out);
